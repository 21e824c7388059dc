/*
 * Interface with no members, so implementing it requires no methods or properties.
 */
using UnityEngine;

public interface ILevel
{
	
}
