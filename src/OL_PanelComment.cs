/*
 * Sends like and dislike feedback about online play to analytics.
 */
using UnityEngine;

public class OL_PanelComment : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void Like()
    {
        FirebaseAnalystic.LogLikeOnline();
    }

    public void Dislike()
    {
        FirebaseAnalystic.LogDislikeOnline();
    }
}
