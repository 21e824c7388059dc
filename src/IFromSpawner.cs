/*
 * Implementers receive an ObjectStatePrefabSpawner reference through SetSpawnedFrom, which returns
 * nothing.
 */
using UnityEngine;

public interface IFromSpawner
{
	void SetSpawnedFrom(ObjectStatePrefabSpawner inSpawner);
}
