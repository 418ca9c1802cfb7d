/*
 * One reward slot in the daily-award panel. A click passes this slot to the DailyAwards manager,
 * which rolls a reward, copies its icon, resource type and effect into the clicked slot, calls
 * DoJob on it and FadeOut on the others. DoJob grants the resource and starts an animation: after
 * one second the slot slides to x = 0, shakes with growing intensity, hides its own sprite,
 * optionally spawns InstantiateOnOpen, then reveals icon and count.
 */
using System.Collections;
using UnityEngine;

public class DailyAwardItem : MonoBehaviour, IEzSaver
{
    public string IconName;
    /// <summary>
    /// The manager picks this item's reward when its 0 to 1 roll lies within
    /// MinProbable..MaxProbable, with an amount from MinRange to MaxRange inclusive.
    /// </summary>
    public float MinProbable;
    public float MaxProbable = 1;
    public int MinRange = 1;
    public int MaxRange = 4;
    public ResourceType logicType;

    public UISprite IconSprite;
    public UILabel GottenCountLabel;
    public DailyAwards Manager;
    public GameObject InstantiateOnOpen;

    private Vector3 BasePosition;

    private void Start()
    {
        ShowRandomState();
    }

    void OnClick()
    {
        Manager.GiveItem(this);
    }

    public void DoJob(int count, int Multiplier)
    {
        UpdateUI(count, Multiplier);
        // Grants count times Multiplier, e.g. 3 × 2 gives 6.
        ItemMaster.GiveItem(logicType, count * Multiplier);
    }

    public void FadeOut()
    {
        StartCoroutine(FadingOut());
    }

    public void UpdateUI(int count, int Multiplier)
    {
        GottenCountLabel.text = " " + Multiplier.ToString() + " X " + count.ToString();
        IconSprite.spriteName = IconName;
        GottenCountLabel.enabled = false;
        IconSprite.enabled = false;
        StartCoroutine(ComingInCenter());
    }

    private void ShowRandomState()
    {
        GottenCountLabel.text = string.Empty;
        GottenCountLabel.enabled = false;
        IconSprite.enabled = false;
    }

    IEnumerator FadingOut()
    {

        IconSprite.enabled = false;
        while (GetComponent<UISprite>().alpha > 0)
        {
            // Alpha falls by 1 per second, so a fully opaque slot fades in about a second.
            GetComponent<UISprite>().alpha = Mathf.MoveTowards(GetComponent<UISprite>().alpha, 0, 1 * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator ComingInCenter()
    {
        var tr = transform;
        yield return new WaitForSeconds(1);
       while( Mathf.Abs( tr.localPosition.x) > 0.05f)
        {
            var currentX = tr.localPosition.x;
            var startX = tr.localPosition.x;
            // Speed is |x| / 0.45 units per second, at least 60, recomputed each frame: at x = 90
            // it is 200, and below |x| = 27 it stays at 60.
            float Speed = Mathf.Max(Mathf.Abs(((0 - startX) / 0.45f)), 60);
            currentX = Mathf.MoveTowards(currentX, 0, Speed * Time.deltaTime);
            tr.localPosition = new Vector3( currentX , tr.localPosition.y , tr.localPosition.z );
            yield return null;
        }

        BasePosition = tr.localPosition;
        StartCoroutine(Shake(2 , 8));
    }
    IEnumerator Shake(float intensity , float Max = 8)
    {
        var tr = transform;
        while (intensity < Max)
        {
            tr.localPosition = BasePosition + (Random.insideUnitSphere * intensity);
            // Intensity rises by 2 per second, so shaking from 2 up to 8 lasts about three
            // seconds.
            intensity = Mathf.MoveTowards(intensity, Max, 2 * Time.deltaTime);
            yield return null;
        }
        GetComponent<UISprite>().enabled = false;

        if (InstantiateOnOpen != null)
        {
            GameObject go = Instantiate(InstantiateOnOpen, tr.position, Quaternion.identity);
            go.transform.SetParent(tr.parent);
            Time.timeScale = 1;
        }
        GottenCountLabel.enabled = true;
        IconSprite.enabled = true;
    }

}
