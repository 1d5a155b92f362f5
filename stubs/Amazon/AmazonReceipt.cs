// Stand-in for Prime31's AmazonReceipt: an Amazon purchase receipt as the game reads it.
public class AmazonReceipt
{
	public string sku;
}
