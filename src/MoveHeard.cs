/*
 * Moves this object from startTrans toward the target at a fixed speed each frame. On arrival it
 * parents itself to the target, shows and plays the particle effect and a sound, then raises
 * MoveFinished. Play starts a run after Reset hides the object and puts it back at the start.
 */
using System;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using UnityEngine;

public class MoveHeard : MonoBehaviour
{
    public Transform startTrans;
    public GameObject target;
    public Action MoveFinished;
    public ParticleSystem liveParticle;

    private float distance;
    private bool isMove = true;

    public void Reset()
    {
        gameObject.SetActive(false);
        gameObject.transform.position = startTrans.position;
        liveParticle.gameObject.SetActive(false);
    }

    public void Play()
    {
        Reset();
        gameObject.SetActive(true);
        isMove = true;
    }
    private void Update()
    {
        if (!isMove || target == null)
        {
            return;
        }
        // Speed is 40 units per second, and MoveTowards never overshoots, so the distance shrinks
        // to zero instead of oscillating.
        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, target.transform.position, Time.deltaTime * 40.0f);
        distance = Vector3.Distance(gameObject.transform.position, target.transform.position);
        // Closer than 0.1 counts as arrived. isMove is cleared first so this block runs once per
        // Play.
        if (distance < 0.1)
        {
            isMove = false;
            gameObject.transform.SetParent(target.transform);
            liveParticle.gameObject.SetActive(true);
            liveParticle.Play();
            AudioManager.Instance.PlayShortAudioEffect(ShortAudioEffectType.HeartParticleSystemClip);
            if (MoveFinished != null)
            {
                MoveFinished();
            }
        }
    }
}
