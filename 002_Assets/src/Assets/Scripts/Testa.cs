/*
 * Plays the barAnim clip by name through the object's legacy animation component.
 */
using UnityEngine;

public class Testa : MonoBehaviour {

    public AnimationClip Move;
    public AnimationClip barAnim;
    public Transform bar;
    
    void UVloop()
    {
        animation.Play(barAnim.name);
    }
}
