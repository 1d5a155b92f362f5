// Stand-in for Prime31's AmazonItem: an Amazon store product as the game reads it.
public class AmazonItem
{
	public string sku;
	public string price;
}
