using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Defines events that occur when the pointer controller
/// is hovering over an object.
/// </summary>
public interface IGvrPointerHoverHandler : IEventSystemHandler
{
  /// <summary>
  /// Deriving from IEventSystemHandler lets the EventSystem dispatch hover events to implementers.
  /// </summary>
  void OnGvrPointerHover(PointerEventData eventData);
}
