/*
 * Maps each ScenarioLocation to its raw config; the dictionary starts empty, not null.
 */
using System.Collections.Generic;

public class ScenariosConfig
{
    public ScenariosConfig()
    {
        entryPoints = new Dictionary<ScenarioLocation, RawLocationConfig>();
    }

    public Dictionary<ScenarioLocation, RawLocationConfig> entryPoints;
}
