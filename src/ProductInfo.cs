/// <summary>
/// Plain container of was/is values: real prices as strings, virtual amounts and gain percentages
/// as integers.
/// </summary>
public class ProductInfo
{
    public ProductInfo()
    {

    }
    public string real_product_was { get; set; }
    public string real_product_is { get; set; }
    public int virtual_product_was { get; set; }
    public int virtual_product_is { get; set; }
    public int virtual_gain_percents { get; set; }
    public int virtual_gain_more_percents { get; set; }
}
