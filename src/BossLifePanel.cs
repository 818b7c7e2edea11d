using UnityEngine;

/// <summary>
/// The boss life bar panel of the online screens.
/// </summary>
public class BossLifePanel : MonoBehaviour
{
}
