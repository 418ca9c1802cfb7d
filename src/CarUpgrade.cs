using System;

/// <summary>
/// One level of a car's upgrade and what it costs.
/// </summary>
[Serializable]
public class CarUpgrade
{
    public safeInt Cost;
    public ResourceType priceUnit;
}
