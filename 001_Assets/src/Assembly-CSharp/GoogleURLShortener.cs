public class GoogleURLShortener
{
	// no shortening service is reached: the link is given back as it is
	public static string GetShortener(string url)
	{
		return url;
	}
}
