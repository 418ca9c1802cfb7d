/*
 * Button handlers that each open a fixed store or portal page through Application.OpenURL, which
 * hands the page to the system's browser or store app.
 */
using Unity.Notifications.Android;
using UnityEngine;

public class GameOffer : MonoBehaviour
{
    public void Item1()
    {
        Application.OpenURL("https://cafebazaar.ir/app/com.ZenvoTor.ProRacer");
    }
    public void Item2()
    {
        Application.OpenURL("https://cafebazaar.ir/app/com.ZenvoTor.ShadowRacer");
    }
    public void Item3()
    {
        Application.OpenURL("https://games-portal.example/");
    }
}
