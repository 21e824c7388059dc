/*
 * Supplies a Ray on demand; Wrist builds one from its own transform.
 */
using UnityEngine;

public interface IRayGiver
{
	Ray GetRay();
}
