/*
 * Writes the ending text from the time stored by EndTriggerScript, split into whole minutes and
 * the remaining seconds; for example, 125.5 s gives 2 minutes and 5.5 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FinalScript : MonoBehaviour
{
	void Start ()
	{
		TextMesh t = GetComponent<TextMesh>();
		t.text = "This time the Cycle lasted "+(int)(EndTriggerScript._finalTime/60.0f)+" minutes and \n"+(EndTriggerScript._finalTime-((int)(EndTriggerScript._finalTime/60.0f))*60)+" seconds for the android to rise and fall.\n" +
			"Struggling with its broken memories, it died \nand was born again, stirred by its obsession for \nthe Tower.\nAnd now, the Deadlock keeps running forever...";
	}
}
