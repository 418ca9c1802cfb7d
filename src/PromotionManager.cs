using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows, under its own object, the first of Promotions whose pack the player has not bought, each
/// time it is shown. When that promotion changes it raises OnPromotionChanged first, so the one
/// shown before closes.
/// </summary>
public class PromotionManager : MonoBehaviour
{
    public static PromotionManager Instance;

    public event Action OnPromotionChanged;

    /// <summary>
    /// The promotion prefabs, the first offered first.
    /// </summary>
    public Promotion[] Promotions;

    private Promotion shownPrefab;
    private Promotion shown;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        Promotion current = Promotions.FirstOrDefault(p => !p.IsPurchased());
        if (shown != null && current == shownPrefab)
            return;
        if (OnPromotionChanged != null)
            OnPromotionChanged();
        shownPrefab = current;
        if (current != null)
            shown = Instantiate(current, transform);
    }
}
