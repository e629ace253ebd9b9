/*
 * Drives a power meter where the fill amount of the child image named "process" is the charge and
 * the alpha of the "BoosterIcon" child follows it. Callers add or subtract charge directly, or
 * start coroutines that drain or refill it by 0.02 every 0.02 seconds. Tapping this object's
 * button on a full bar spends the charge through RoleManager and marks the power in use, so a
 * later RecoveryRatio call drains the bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core;

public class PowerBarScript : MonoBehaviour {
	Image m_process;
    Image m_boosterIcon;
    Button m_BoosterButton;
    public ParticleSystem powerFullParticle;

    public Sprite[] powerSprites;

	/// <summary>
	/// Alpha starts at zero, so the icon stays invisible until charge is added; only the alpha
	/// channel is ever changed.
	/// </summary>
	Color m_color = new Color(1,1,1,0);

    public ParticleSystem collectParticle;
	bool inited = false;
    /// <summary>
    /// Set by a tap on a full bar and cleared by RecoveryRatio, so each use drains the bar at most
    /// once.
    /// </summary>
    bool powerInUse = false;
	
	void Awake() {
		Init ();
	}
	
	void Init() {
		// This guard lets SetRole call Init before Awake has run without repeating the child
		// lookup.
		if (inited) {
			return;
		}

		inited = true;

		Image[] images = GetComponentsInChildren<Image>();

		for (int i = 0; i < images.Length; i++) {
			if (images[i].name.Equals("process")) {
				m_process = images[i];
			} else if(images[i].name.Equals("innerCircle")) {
			} 
            else if(images[i].name.Equals("BoosterIcon")) {
                m_boosterIcon = images[i];
            }
		}
        
        m_BoosterButton = GetComponent<Button>();

	}

	void Start () {
		Binding();
	}
    void Binding()
    {
        m_BoosterButton.onClick.RemoveAllListeners();
        m_BoosterButton.onClick.AddListener( BoosterButtonTapped );
    }
    
    /// <summary>
    /// Adds energy to the roles power bar.
    /// </summary>
    /// <param name="amount">Fill amount to add.</param>
    public void AddRatio(float amount){

        if(RoleManager.Instance.IsRoleUnlocked() )
        {
            // Once the bar is full, further charge pins it at 1 and shows the full-power particle
            // instead of changing the icon alpha.
            if( m_process.fillAmount >= 1f && m_process.fillAmount+amount >= 1f){
                m_process.fillAmount = 1f;
                if( powerFullParticle!=null && powerFullParticle.gameObject.activeSelf == false)
                    powerFullParticle.gameObject.SetActive(true);
            }
            else{
                m_process.fillAmount += amount;			
                m_color.a = m_process.fillAmount;
                m_boosterIcon.color = m_color;
            }
        }
	}

    public void TutorialFullRatio() {
        AddRatio(1.0f);
	}

    public void SubRatio(float amount) {
        if (m_process.fillAmount <= 0 && m_process.fillAmount-amount <= 0) {
            m_process.fillAmount = 0f;
            return;
        }


        m_process.fillAmount -= amount;			
        // Alpha is twice the fill here, so a fill of 0.3 gives alpha 0.6, while AddRatio sets
        // alpha equal to the fill.
        m_color.a = m_process.fillAmount*2;
        m_boosterIcon.color = m_color;

	}

    public void RecoveryRatio()
    {
        if( powerInUse )
        {
            StartCoroutine( FadeSubRatio() );
            powerInUse = false;
        }
    }

	public void StartGame(){
		if (this.gameObject.activeSelf)
			StartCoroutine (FadeSubRatio ());
	}

    public void FillFullRatio()
    {
        StartCoroutine( FadeAddRatio() );
    }
	
	IEnumerator FadeSubRatio() {
       if( powerFullParticle != null && powerFullParticle.gameObject.activeSelf ){
            powerFullParticle.gameObject.SetActive(false);
       }

		// Draining from full takes about 50 steps, roughly one second; the assignment after the
		// loop then pins the fill at exactly 0.
		while (m_process.fillAmount > 0 ) {
			m_process.fillAmount -= 0.02f;
			yield return new WaitForSeconds(0.02f);
            m_boosterIcon.color = m_color;
		}
        m_process.fillAmount = 0f;
	}

    public bool IsPowerFull(){
        return m_process.fillAmount >= 1.0f;
    }


	IEnumerator FadeAddRatio() {
		
		while (m_process.fillAmount < 1 ) {
			m_process.fillAmount += 0.02f;
			yield return new WaitForSeconds(0.02f);
		}
        m_process.fillAmount = 1f;
	}

    public void SetBoosterIconSprite(Sprite sprite)
    {
        m_boosterIcon.sprite = sprite;
    }

    public void SetRole(int role)
    {
        Init();

        // The role number indexes powerSprites; a number past the end leaves the current sprite.
        if( powerSprites != null && powerSprites.Length > role)
            m_boosterIcon.sprite = powerSprites[role];
    }

    public void PlayCollectParticle(){
        if( collectParticle ){
            collectParticle.gameObject.SetActive(true);
            collectParticle.Play();
        }
    }

    public void BoosterButtonTapped()
    {
        if (m_process.fillAmount >= 1)
        {
            powerInUse = true;
            RoleManager.Instance.UseSkillProp();
        }
    }
}
