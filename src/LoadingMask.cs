/*
 * Shows a full-screen blocking overlay while network requests are pending or a timed load is
 * running. Update polls the pending-request count each frame. PlayLoad starts a coroutine that
 * keeps the overlay up until requests finish, plus an optional delay. The Enable flag turns every
 * show and hide call into a no-op.
 */
using WelleVo.Utils;
using System;
using System.Collections;
using UnityEngine;

public class LoadingMask : MonoBehaviour {
	
    public bool Enable = true;
    public BoxCollider2D Colider;
    public GameObject Mark;

    private bool _isPlay;

    private static LoadingMask _instance;

    public static LoadingMask Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }
	
	void Start () {
        Mark.SetActive(false);
        float height = UIHelper.GetHeight();
        float width = UIHelper.GetWidth();
        Colider.size = new Vector2(width, height);
    }
	
	void Update () {

        // Parsed as (requests pending and Enable) or _isPlay, so a running DelayPlay keeps the
        // mask shown whatever the request count.
        if (net.pomelo.PomeloHelper.InRequestCount > 0 && Enable || _isPlay)
        {
            StartPlay();
        }
        else
        {
            if (!_isPlay)
                StopPlay();
        }
        
    }

    public void PlayLoad(float duration = 2f, bool isDelay = false)
    {
        if (!Enable)
            return;
		StartCoroutine(DelayPlay(duration, isDelay));
    }

    public void PlayLoad(Action callBack, float duration = 2f)
    {
        if (!Enable)
            return;
		StartCoroutine(DelayPlay(duration, true, callBack));
    }

	private IEnumerator DelayPlay(float duration, bool isDelay, Action callBack = null){
		_isPlay = true;
		Mark.SetActive (true);
		while (net.pomelo.PomeloHelper.InRequestCount > 0) {
			yield return null;
		}
		if (isDelay) {
			// The delay starts only after requests drain, so the mask stays up for request time
			// plus duration.
			yield return new WaitForSeconds (duration);
		}
		Mark.SetActive (false);
		_isPlay = false;
		if(callBack != null)
			callBack();
	}

    public void StartPlay()
    {
        if (!Enable)
            return;
        if (!Mark.activeSelf)
            Mark.SetActive(true);
    }

	public void PausePlay(){
		if (!Enable)
			return;
		// The coroutine keeps running and will still hide the mask and run its callback later.
		_isPlay = false;
        StopPlay();
	}

    private void StopPlay()
    {
        if (!Enable)
            return;
        if (Mark.activeSelf)
            Mark.SetActive(false);
    }
}
