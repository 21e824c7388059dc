/*
 * Shadow type codes; SHD_TYPE_COUNT, at 2, equals the number of values declared before it.
 */
using UnityEngine;

public enum ShadowType
{
	SHD_TYPE_PERSPECTIVE = 0,
	SHD_TYPE_DIRECTIONAL = 1,
	SHD_TYPE_COUNT = 2,
}
