/*
 * Keeps an Animation clip and a flipbook component on one playback clock, playing forward or
 * backward at playbackSpeed. Start copies the clip length into the flipbook's Duration. Update
 * then advances the flipbook's CurrentTime each frame while playing, writes the same time into the
 * clip, and stops at either end. ToggleAnimation reverses direction on each start, while
 * StartAnimation forces forward play from zero and StopAnimation resets to time zero. Start must
 * find both components before the public methods are called, since they dereference them.
 */
using UnityEngine;

public class AlembicController : MonoBehaviour
{
    [SerializeField]
    public Animation animationComponent;
    [SerializeField]
    public FlipBookMeshArrayManual flipBookMesh;
    public float playbackSpeed = 1.0f;

    private bool isPlaying = false;
    /// <summary>
    /// Starts true so the first ToggleAnimation, which flips it before playing, runs forward from
    /// zero.
    /// </summary>
    private bool isReversed = true;
    private float duration;

    private void Start()
    {
        // Asignar Animation si no está asociado
        if (animationComponent == null)
        {
            animationComponent = GetComponent<Animation>();
            if (animationComponent == null)
            {
                Debug.LogError("Componente Animation no encontrado en este GameObject.");
                return;
            }
        }

        // Asignar FlipBookMeshArrayManual si no está asociado
        if (flipBookMesh == null)
        {
            flipBookMesh = GetComponent<FlipBookMeshArrayManual>();
            if (flipBookMesh == null)
            {
                Debug.LogError("Componente FlipBookMeshArrayManual no encontrado en este GameObject.");
                return;
            }
        }

        // Asignar duración del clip
        duration = animationComponent.clip.length;
        flipBookMesh.Duration = duration;
    }

    private void Update()
    {
        if (isPlaying)
        {
            UpdatePlayback();
        }
    }

    public void ToggleAnimation()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            // Each start from a stopped state flips direction, so repeated toggles alternate
            // forward and backward passes.
            isReversed = !isReversed;

            // Configurar dirección y velocidad de reproducción
            if (isReversed)
            {
                animationComponent[animationComponent.clip.name].speed = -playbackSpeed;
                animationComponent[animationComponent.clip.name].time = duration;
            }
            else
            {
                animationComponent[animationComponent.clip.name].speed = playbackSpeed;
                animationComponent[animationComponent.clip.name].time = 0;
            }

            animationComponent.Play();
        }
        else
        {
            isPlaying = false;
            animationComponent.Stop();
        }
    }

    private void UpdatePlayback()
    {
        // Calcular nuevo tiempo según dirección y velocidad
        float deltaTime = Time.deltaTime * playbackSpeed * (isReversed ? -1 : 1);
        // The flipbook's CurrentTime is the clock. For example, at playbackSpeed 1 and 60 frames
        // per second it moves about 0.0167 s per frame, and the step is negative when reversed.
        float newTime = flipBookMesh.CurrentTime + deltaTime;

        // Reaching either end clamps the time and stops playback, so the next ToggleAnimation
        // starts a pass in the opposite direction.
        if (newTime >= duration)
        {
            newTime = duration;
            isPlaying = false;
            animationComponent.Stop();
        }
        else if (newTime <= 0)
        {
            newTime = 0;
            isPlaying = false;
            animationComponent.Stop();
        }

        // Actualizar CurrentTime global y del Animation
        flipBookMesh.CurrentTime = newTime;
        // Overwriting the clip time every frame keeps it equal to the flipbook clock instead of
        // letting the Animation advance on its own.
        animationComponent[animationComponent.clip.name].time = newTime;
    }

    public void StartAnimation()
    {
        isPlaying = true;
        isReversed = false;
        flipBookMesh.CurrentTime = 0.0f;
        animationComponent[animationComponent.clip.name].time = 0;
        animationComponent[animationComponent.clip.name].speed = playbackSpeed;
        animationComponent.Play();
    }

    public void StopAnimation()
    {
        isPlaying = false;
        // Back at time zero, as at the start, so the next ToggleAnimation plays forward.
        isReversed = true;
        flipBookMesh.CurrentTime = 0.0f;
        animationComponent.Stop();
        animationComponent[animationComponent.clip.name].time = 0;
    }

    void OnEnable()
    {
    }
}
