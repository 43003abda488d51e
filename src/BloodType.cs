/// <summary>
/// The four blood types that spells belong to; SpellInventory keeps one hot inventory per type.
/// </summary>
public enum BloodType
{
    A,
    B,
    AB,
    O
}
