/*
 * Plugin contract: request is required, while the purchase methods default to doing nothing.
 */
using UnityEngine;

public abstract class PelvoNoPluginBase : ScriptableObject
{
    public abstract void request(PelvoNoAction cmd, string param);

    public virtual void initHamiInApp(string[] productList){}

    public virtual void BuyHamiProduct(string productID){}
}
