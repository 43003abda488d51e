/*
 * Plays a list of sprites on the attached SpriteRenderer at a fixed rate for a set number of
 * loops, then raises OnEnd and may destroy the object. Start plays the serialized Sprites on its
 * own, and Play can be called directly, restarting playback.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleAnimator : MonoBehaviour
{
    /// <summary>
    /// Default frames per second, used whenever OverrideFramerate is 0.
    /// </summary>
    public const float ANIM_FRAMERATE = 15;

    public float OverrideFramerate;

    private SpriteRenderer SR;

    /// <summary>
    /// A value of 0 ends at once without showing a frame, and a negative value keeps looping.
    /// </summary>
    public int Loops;
    public event Action OnEnd;

    public bool DestroyOnEnd = true;

    [SerializeField]
    private Texture2D AutoPlaySpriteSheet;

    [SerializeField]
    private Sprite[] Sprites;

    private void Awake()
    {
        SR = GetComponent<SpriteRenderer>();
        if (DestroyOnEnd)
            SR.sortingLayerName = "Entities";
    }
    private void Start()
    {
        if (Sprites != null && Sprites.Length > 0)
            Play(Sprites, transform.localPosition, transform.eulerAngles, transform.parent, Loops);
    }

    public void Play(Sprite[] sprites, Vector3 localPosition, Vector3 eulerAngles, Transform follow = null, int loops = 1)
    {
        if (sprites == null || sprites.Length == 0)
        {
            // A null or empty list destroys the object even when DestroyOnEnd is false.
            Destroy(gameObject);
            return;
        }
        Loops = loops;

        // Stops earlier playback so two coroutines never set the sprite together.
        StopAllCoroutines();

        if (follow) transform.SetParent(follow, false);
        transform.localPosition = localPosition;
        transform.eulerAngles = eulerAngles;

        StartCoroutine(SetFrame(sprites));
    }

    private IEnumerator SetFrame(Sprite[] sprites)
    {
        int reps = 0;
        while (reps != Loops)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                SR.sprite = sprites[i];
                // At the default 15 fps each frame shows for about 0.067 seconds.
                yield return new WaitForSeconds(1.0f / (OverrideFramerate == 0 ? ANIM_FRAMERATE : OverrideFramerate));
            }
            reps += 1;
        }

        OnEnd?.Invoke();
        // Handlers are cleared so each subscription fires only once.
        OnEnd = null;
        if (DestroyOnEnd)
            Destroy(gameObject);
    }

    private void OnValidate()
    {
    }
}
