public class AdsUtils {
	/// <summary>
	/// Adds the campaign as the store referrer; store URLs already have a query.
	/// </summary>
	public static string CreateStoreUrl(string url, string campaign) {
		return url + "&referrer=utm_source%3D" + campaign;
	}
}
