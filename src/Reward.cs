/*
 * A win reward read from the game data XML; cash and premium stay 0 when an attribute is absent.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class Reward {
    [XmlAttribute] public int cash;
    [XmlAttribute] public int premium;

    public int Cash { get { return cash; } }
    public int PremiumCurrency { get { return premium; } }
}
