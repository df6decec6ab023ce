/*
 * Pairs a spawn type, converted from a raw byte, with a repeat count.
 */
using UnityEngine;

public struct LevelSpawns
{
    public SpawnType Type;
    public byte Repeat;

    public LevelSpawns(byte type, byte repeat)
    {
        Type = (SpawnType) type;
        Repeat = repeat;
    }
}
