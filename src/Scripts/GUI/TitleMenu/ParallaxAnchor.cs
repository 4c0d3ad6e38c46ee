/*
 * Keeps one world position per menu camera so that a background object can drift by a fraction of
 * each camera move. Initialize must run before the other two methods can index positions.
 */
using UnityEngine;

public class ParallaxAnchor : MonoBehaviour
{
    public float parallaxDistance = 1f;

    public int anchoredToMenu = 0;

    private Vector3[] positions;

    public void Initialize(Vector3[] cameraPositions)
    {
        positions = new Vector3[cameraPositions.Length];
        // A distance of 1 gives 0.5, so the object moves half as far as the camera; larger
        // distances approach 1.
        float correctionRatio = parallaxDistance / (parallaxDistance + 1);
        for (int i = 0; i < cameraPositions.Length; ++i)
        {
            // Offsets are measured from the anchored menu, so that menu's entry equals the current
            // position.
            positions[i] = transform.position + (cameraPositions[i] - cameraPositions[anchoredToMenu]) * correctionRatio;
        }
    }

    public void MoveToPosition(int menu)
    {
        transform.position = positions[menu];
    }

    public void AddTranslation(GUIAnimator animator, int fromMenu, int toMenu)
    {
        animator.AddTranslation(transform, positions[fromMenu], positions[toMenu]);
    }
}
