/*
 * Abstract status-effect asset: subclasses define OnApply and OnTick; Start calls OnApply, Update
 * accumulates time, ticks, then clears enabled.
 */
using UnityEngine;

public abstract class StatusEffect : ScriptableObject
{
    public bool enabled = true;

    float timePassed;

    public abstract void OnApply();
    public abstract void OnTick();
    void Start() {
        OnApply();
    }

    void Update() {
        timePassed += Time.deltaTime;
        OnTick();

        enabled = false;
    }

    public virtual void SetTarget(GameObject target) {}
}
