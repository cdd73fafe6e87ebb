// Stand-in of the Google Mobile Ads Unity plugin: an ad request, with no targeting.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }
}
