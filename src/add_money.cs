/*
 * Counts a money label up toward a requested total, one unit every range seconds, playing a click
 * whose pitch rises with each step. Once the total is reached, it resets the counters and pitch
 * and ends the add animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class add_money : MonoBehaviour
{
	Animator anim;

	public float range = 1f;

	int moneys, moneys_to_add;

	float sec;

	Text txt;

	bool can_zero;

	AudioSource aud;
	void Awake()
	{
		txt = transform.Find("Text").GetComponent<Text>();
		anim = GetComponent<Animator>();
		aud = GetComponent<AudioSource>();
	}
	void Update()
	{
		if (moneys < moneys_to_add)
		{
			sec += Time.deltaTime;
			if (sec >= range)
			{
				sec = 0;
				moneys ++;
				txt.text = moneys.ToString();
				aud.PlayOneShot (aud.clip);
				aud.pitch += 0.01f;
			}
		}
		else
		{
			if (can_zero)
			{
				can_zero = false;
				moneys_to_add = 0;
				sec = 0;
				moneys = 0;
				aud.pitch = 1;

				anim.SetBool ("add", false);
                
			}
		}
	}

	/// <summary>
	/// Calls add up, so two quick AddMoney(5) calls give a target of 10.
	/// </summary>
	void AddMoney(int m)
	{
		can_zero = true;
		moneys_to_add += m;

		anim.SetBool ("add", true);
	}
}
