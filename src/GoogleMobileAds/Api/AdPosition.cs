/*
 * Screen anchors for placing a banner; each member's number is fixed explicitly.
 */
namespace GoogleMobileAds.Api
{
    // The possible positions on the screen to place a BannerView.
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6
    }
}
