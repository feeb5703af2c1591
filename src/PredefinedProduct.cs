/*
 * Product entry holding an id and a virtual bonus that starts at zero.
 */
using UnityEngine;

public class PredefinedProduct
{
    public string id;
    public int virt_bonus;

    public PredefinedProduct()
    {
        virt_bonus = 0;
    }
}
