// Stand-in of the Google Mobile Ads Unity plugin: a banner size (the banner client takes one; the game shows no banners).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }
}
