// Stand-in of the game's ad service, compiled into the game's assembly: it shows no ads.
// Is_Chinese and For_Distribution stay false unless the host sets them; HideBanner only records
// that the banner is hidden.
using UnityEngine;

public class Advertisment : MonoBehaviour
{
    public static Advertisment AD;
    public bool Is_Chinese;
    public bool For_Distribution;
    public bool bannerHidden;

    void Awake() { AD = this; }

    public void HideBanner() { bannerHidden = true; }
}
