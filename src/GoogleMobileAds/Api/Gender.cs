/*
 * User gender values, with Unknown as the zero default.
 */
namespace GoogleMobileAds.Api
{
    // Denotes a user's gender.
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
