/*
 * Each frame, checks whether the player is within one unit of the door and writes a matching
 * message to the "DADOS" text. With all four keys, it waits two seconds and then calls
 * MAKI.RESETAR. Away from the door, the default message is written only once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public class DOOR : MonoBehaviour {
   MAKI MAKI;
	bool SHOW;
	bool SHOW2;
	bool ATV;
   bool DEFAULT_INFO;
   bool CHANGING;
  
   GameObject PLAYER;
   public GUISkin SKIN;
    private void Start() {
      PLAYER=GameObject.Find("PLAYER");
      MAKI=GameObject.Find("MAKI").GetComponent<MAKI>();
   }
  private void Update() {

      if (Vector3.Distance(transform.position,PLAYER.transform.position)<1){
        DEFAULT_INFO=false;
         // For example, 1+1+1+1 sums to 4 and starts the change, while 1+1+0+1 gives 3 and shows
         // the keys message instead.
         if(MAKI.KEYS[0]+MAKI.KEYS[1]+MAKI.KEYS[2]+MAKI.KEYS[3]==4){
         ATV=true;
            GameObject.Find("DADOS").GetComponent<Text>().text="...Changing levels...";
         }else{
             GameObject.Find("DADOS").GetComponent<Text>().text="...Requires all keys...";
         }
        }else{
          if(DEFAULT_INFO==false){
           GameObject.Find("DADOS").GetComponent<Text>().text="Information will appear here";
           DEFAULT_INFO=true;
          }
      }







        // ATV is set again each frame at the door, so CHANGING lets only the first start CHANGE.
        if (ATV && !CHANGING) { StartCoroutine(CHANGE()); ATV = false; CHANGING = true; }

      
   }
   IEnumerator CHANGE(){
         yield return new WaitForSeconds(2); MAKI.RESETAR();
   }


}
