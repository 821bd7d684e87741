/*
 * Serializable pair of integer x and z coordinates, both zero when new.
 */
using System;

[Serializable]
public class NTPositionXZMember
{
	public int x;

	public int z;
}
