/*
 * Switches the screen between the toolbar and its skin, accessory and camera panels through
 * Animator parameters. The orbit camera is enabled only while the toolbar shows. Opening skin,
 * accessory or camera hides the toolbar and disables orbiting. showToolbarPanel reverses this and
 * closes whichever side panel is active. The four change panels are exclusive: each button shows
 * one and hides the rest. The option canvas toggles on its own.
 */
using UnityEngine;

public class Spe3DUIManager : MonoBehaviour {

	
	// UI - toolbar
	public GameObject toolbarPanel;
	// UI - sking
	public GameObject skinPanel;
	// UI - accessory
	public GameObject accessoryPanel;

	// animBtnPanel
	public GameObject changeAnimPanel;
	// Facial Panel
	public GameObject changeFacialPanel;
	// Hair Panel
	public GameObject changeHairPanel;
	// Right Hand Panel
	public GameObject changeRightHandPanel;

	// Canvas - Option
	public GameObject optionCanvas;

	// Canvas - camera
	public GameObject cameraCanvas;

	// mainCamera
	public Camera mainCamera;
	// cameraPlane
	public GameObject cameraPlane;

	
	// ToggleOption button
	bool bToggleOption=false;

	void Start () {
	
		// Both side panels start inactive, so showToolbarPanel's activeSelf checks skip them until
		// they are first opened.
		skinPanel.SetActive(false);
		accessoryPanel.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ClickOptionBtn()
	{
		// The flag starts false, so the first click shows the option canvas and the next hides it.
		bToggleOption = !bToggleOption;
		optionCanvas.SetActive(bToggleOption);
	}
	
	public void ClickChangeSkinBtn()
	{
		hideToolbarPanel();
		skinPanel.SetActive(true);
		skinPanel.GetComponent<Animator>().SetBool("show", true);
	}
	public void ClickChangeAccessaryBtn()
	{
		hideToolbarPanel();
		accessoryPanel.SetActive(true);
		// The accessory view always opens on the animation panel.
		ClickAnimBtn();
		accessoryPanel.GetComponent<Animator>().SetBool("show", true);
	}

	
	public void showToolbarPanel()
	{
		// Panels are closed only through their Animator flag and stay active, so once opened these
		// checks always pass.
		if(skinPanel.activeSelf)
		{
			skinPanel.GetComponent<Animator>().SetBool("show", false);
		}
		if(accessoryPanel.activeSelf)
		{
			accessoryPanel.GetComponent<Animator>().SetBool("show", false);
		}

		toolbarPanel.GetComponent<Animator>().SetBool("show", true);

		ActivateOrbitCamera(true);
	}

	void hideToolbarPanel()
	{
		toolbarPanel.GetComponent<Animator>().SetBool("show", false);

		ActivateOrbitCamera(false);
	}

	public void ClickAnimBtn()
	{
		changeAnimPanel.SetActive(true);
		changeFacialPanel.SetActive(false);
		changeHairPanel.SetActive(false);
		changeRightHandPanel.SetActive(false);
	}
	public void ClickFacialBtn()
	{
		changeAnimPanel.SetActive(false);
		changeFacialPanel.SetActive(true);
		changeHairPanel.SetActive(false);
		changeRightHandPanel.SetActive(false);
	}
	public void ClickHairBtn()
	{
		changeAnimPanel.SetActive(false);
		changeFacialPanel.SetActive(false);
		changeHairPanel.SetActive(true);
		changeRightHandPanel.SetActive(false);
	}
	public void ClickRightHandBtn()
	{
		changeAnimPanel.SetActive(false);
		changeFacialPanel.SetActive(false);
		changeHairPanel.SetActive(false);
		changeRightHandPanel.SetActive(true);
	}
	
	//Camera
	public void ClickCameraBtn()
	{
		hideToolbarPanel();
		cameraCanvas.SetActive(true);

		// Every Animator under the camera canvas gets panelStatus 1 to open; cancelling sets 2 for
		// each of them.
		Animator[] animators = cameraCanvas.GetComponentsInChildren<Animator>();

		for (int i = 0; i < animators.Length; ++i) 
		{
			animators[i].SetInteger("panelStatus", 1); 
		}
	}

	public void ClickCancelCameraBtn()
	{
		Animator[] animators = cameraCanvas.GetComponentsInChildren<Animator>();
		
		for (int i = 0; i < animators.Length; ++i) 
		{
			animators[i].SetInteger("panelStatus", 2); 
		}


		showToolbarPanel();

		cameraPlane.SetActive(false);
	}


	void ActivateOrbitCamera(bool bEnable)
	{
		// The main camera must carry a RenbeToMouseOrbit component.
		RenbeToMouseOrbit orbit = mainCamera.GetComponent<RenbeToMouseOrbit>();
		orbit.enabled = bEnable;
	}
	
}
