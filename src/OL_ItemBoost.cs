using UnityEngine;

/// <summary>
/// A boost the player can be given: itemName is one of Context.BOOST_DAMAGE, BOOST_CRITICAL or
/// BOOST_FIRERATE, percentBoost its strength while it runs.
/// </summary>
public class OL_ItemBoost : MonoBehaviour
{
    public string itemName;
    public int percentBoost;
}
