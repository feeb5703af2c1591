/*
 * Per-location scenario state. It starts neither ready nor in error, with an empty offers queue
 * that any caller can read and modify but never replace.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioLocationConfig
{
    public ScenarioLocationConfig()
    {
        ReadyToUse = false;
        ProcessingError = false;

        OffersQueue = new Queue<OfferItem>();
    }

    public string ReportingCategory { get; set; }
    public bool ReadyToUse { get; set; }
    public bool ProcessingError { get; set; }
    public string ScenarioName { get; set; }
    public string[] Scenario { get; set; }
    public Queue<OfferItem> OffersQueue { get; private set; }
};
