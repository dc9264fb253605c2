/*
 * Four crystal slot codes, numbered consecutively from 15 to 18.
 */
using UnityEngine;

public enum ECrystalSolt
{
    ECS_1 = 15,
    ECS_2 = 16,
    ECS_3 = 17,
    ECS_4 = 18,
}
