/*
 * Controller provider contract: pause and resume hooks, and ReadState, which fills a
 * caller-supplied ControllerState.
 */
namespace Gvr.Internal {
  using UnityEngine;
  using UnityEngine.EventSystems;


  interface IControllerProvider {
    void OnPause();
    void OnResume();
    void ReadState(ControllerState outState);
  }
}
