/*
 * Makes the enemy face the main camera, play its intro when the player comes within three units,
 * chase the player once activated, and attack at close range. At zero HP it removes its agent and
 * collider, plays the death animation and effect, grants XP and destroys itself a second later.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class ENEMY : MonoBehaviour {
   MAKI MAKI; 
   AudioSource SOM;
   public AudioClip[] INTRO_CLIPS;
   public AudioClip[] DEAD_CLIPS;

   public int HP, POWER;
   public GameObject FX;
   public GameObject[] ENEMYS;

   NavMeshAgent NV;
   GameObject PLAYER;
   public bool INTRO;
   public bool PDA;
   // Use this for initialization
   void Start () 
        {MAKI=GameObject.Find("MAKI").GetComponent<MAKI>();
         // These overwrite any HP and POWER set in the Inspector.
         HP=30; 
         POWER=10;
         NV=GetComponent<NavMeshAgent>();
         SOM=GetComponent<AudioSource>();
         NV.baseOffset=2.5f;
	       PLAYER=GameObject.Find("PLAYER");
         PDA=true;

	}
	
	// Update is called once per frame
	void Update () 
   {
      if(GameObject.Find("Main Camera"))transform.LookAt(GameObject.Find("Main Camera").transform);   
      
      if(HP>0)//VIVO
      {if(PLAYER!=null)
         {
             // The trigger is set again every frame the player is in range until INTRO becomes
             // true, and only ATV sets it.
             if(Vector3.Distance(PLAYER.transform.position,transform.position)<3 && !INTRO)
             GetComponent<Animator>().SetTrigger("INTRO");
             if(INTRO)NV.destination=PLAYER.transform.position;
             if(Vector3.Distance(PLAYER.transform.position,transform.position)<1.2f && PDA)StartCoroutine(ATK());
         }
      }else//MORRER
      {if(NV)
         {NV.isStopped=true;
          Destroy(NV);
          Destroy(GetComponent<CapsuleCollider>());
          GetComponent<Animator>().Play("m0_dead");
          Instantiate(FX,transform.position,Quaternion.identity);
          STA.STATUS.XP+=35;
          // NV is gone after this frame, so this block, and its 35 XP, run only once, with or
          // without the intro.
          INTRO=false;
          Destroy(gameObject,1);
         }
      }
   }//UPDATE
   public void ATV()
   {
     INTRO=true;
     
   }
   IEnumerator ATK()
   {
     
     // PDA stays false through the 0.4 s windup plus 2 s, so only one attack runs at a time, at
     // most once every 2.4 s. No damage lands if HP reached zero during the windup.
     PDA=false;
     yield return new WaitForSeconds(0.4f);
     if(HP>0)
     {
      
      GetComponent<Animator>().SetTrigger("ATK");
      MAKI.HITS(POWER);
    
     }//hp 
      yield return new WaitForSeconds(2);
      PDA=true;
   }
   public void INTROS()
   {
     SOM.PlayOneShot(INTRO_CLIPS[Random.Range(0,INTRO_CLIPS.Length)]);
   }
   public void DEAD()
   {
     SOM.PlayOneShot(DEAD_CLIPS[Random.Range(0,DEAD_CLIPS.Length)]);
   }
}//class
