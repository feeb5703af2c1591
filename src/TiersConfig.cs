/*
 * Holds a string-to-integer items map, which stays null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class TiersConfig
{
    public Dictionary<string, int> items;
}
