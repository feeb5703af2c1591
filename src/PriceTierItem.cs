/*
 * Plain container pairing a product id with an integer reward.
 */
using UnityEngine;

public class PriceTierItem
{
    public PriceTierItem()
    {

    }

    public string product_id { get; set; }
    public int reward { get; set; }
}
