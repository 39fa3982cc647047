/*
 * Lists skater options; max, last, equals the number of values before it.
 */
using UnityEngine;

public enum eSkaterType 
{
    skater0,
    skater1,
    skater2,
    skater3,
    skater4,
    skater5,
    skaterBlocked,
    max
}
