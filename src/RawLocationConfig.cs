/*
 * String-keyed scenarios and offer categories, each holding jagged string arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class RawLocationConfig
{
    public Dictionary<string, string[][]> scenarios;
    public Dictionary<string, Dictionary<string, string[][]>> offersCategories;
}
