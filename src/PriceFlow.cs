/*
 * Price flow settings held in properties, plus a config keyed by string; both are plain containers
 * with no logic.
 */
using System.Collections.Generic;

public class PriceFlow
{
    public PriceFlow()
    {

    }
    public string firstOffer { get; set; }
    public int expiration { get; set; }
    public int downStep { get; set; }
    public int upStep { get; set; }
    public float specialFactor { get; set; }
}

public class PriceFlowsConfig
{
    public Dictionary<string, PriceFlow> flows;
}
