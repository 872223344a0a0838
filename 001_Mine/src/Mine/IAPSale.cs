using UnityEngine;

// Base of a sale: a component the IAPManager adds to itself for each sale its offers name (see IAPSaleNameAttribute).
public abstract class IAPSale : MonoBehaviour, IIAPSale
{
    public string Name { get; internal set; }

    public abstract bool should_activate();

    public void activate()
    {
        activate_internal();
    }

    public void deactivate()
    {
        deactivate_internal();
    }

    protected abstract void activate_internal();
    protected abstract void deactivate_internal();
}
