/*
 * Base for labels that show the count of one resource type. Start reads the count and subscribes
 * to resource updates, OnDestroy unsubscribes, and subclasses override UpdateUI to animate
 * changes.
 */
using System;
using UnityEngine;

public abstract class UIResourceManager : MonoBehaviour
{
    public ResourceType ResourceType;
    public UILabel CountLabel;

    public UIWidget ParticleTarget;
    public GameObject ParticlePrefab;

    public int LastValue { get; protected set; }

    private void Start()
    {
        Init();
        UserResource.Instance.OnResourceUpdated += OnResourceUpdated;
        UpdateUI();
    }

    public virtual void Init()
    {
        LastValue = ItemMaster.GetItemCount(this.ResourceType);
        CountLabel.text = LastValue.ToString("#,0");
    }

    private void OnDestroy()
    {
        UserResource.Instance.OnResourceUpdated -= OnResourceUpdated;
    }

    protected virtual void UpdateUI(bool withAnimation = false, Action onFinish = null)
    {
        Init();
    }

    public void PlayParticleAndUpdateUI(Vector3 sourceParticlePosition, Action onFinish = null)
    {
        GameObject particle = Instantiate(ParticlePrefab);
        particle.transform.parent = this.transform;
        particle.transform.localScale = Vector3.one;
        particle.transform.position = sourceParticlePosition;
        // The animated UpdateUI runs only through the callback given to the attractor, which is
        // aimed at ParticleTarget.
        particle.GetComponent<UIAttractor>().Init(ParticleTarget, () => UpdateUI(true, onFinish));
    }

    private void OnResourceUpdated(ResourceType type, bool direction)
    {
        // Only updates of this type with direction false refresh the label, without animation. All
        // other updates do nothing here.
        if (this.ResourceType == type && direction == false)
            UpdateUI();
    }
}
