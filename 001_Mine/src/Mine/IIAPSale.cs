// A sale as the IAPManager sees it: it may become the one active sale, during which the offers tied to it are sold.
public interface IIAPSale
{
    string Name { get; }
    bool should_activate();
    void activate();
    void deactivate();
}
