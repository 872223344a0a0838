using System;

// Names an IAPSale class: an offer names the sale it belongs to, and the IAPManager finds the sale's class by this name.
[AttributeUsage(AttributeTargets.Class)]
public class IAPSaleNameAttribute : Attribute
{
    public string Name { get; private set; }

    public IAPSaleNameAttribute(string name)
    {
        Name = name;
    }
}
