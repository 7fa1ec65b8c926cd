using System;
using UnityEngine;
/// <summary>
/// Mission display.
/// Handle main Mission Display.
/// </summary>
public class MissionDisplay : MonoBehaviour 
{
    public GameObject missionButtonPrefab;
    public UIPanel scrollPanel;

	// Use this for initialization
	void Start () 
    {
        // One button per MissionList value, stacked downward from y 100 in steps of 110: 100, -10,
        // -120 and so on.
        Array missionEnum = Enum.GetValues(typeof(MissionsController.MissionList));
        Vector3 spawnPosition = new Vector3(1080.0f, 100.0f, 0.0f);
        for (int i = 0; i < missionEnum.Length; i++)
        {
            
            GameObject missionObject = (GameObject)Instantiate(missionButtonPrefab);
            missionObject.transform.position = spawnPosition;
            missionObject.transform.parent = scrollPanel.transform;
            Mission missionController =  (Mission) missionObject.transform.GetComponent(typeof(Mission));

            if (missionController != null)
            {
                // Casting the loop index assumes the enum values run from 0 upward without gaps.
                missionController.init((MissionsController.MissionList)i);
            }

            //move the slot down 
            spawnPosition.y -= 110.0f;
            
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
    
}
