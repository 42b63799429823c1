/*
 * Letterboxes or pillarboxes the main camera when the screen falls outside a 4:3 to 21:9
 * width-to-height band. It also sorts the screen against 16:9 into -1, 0 or 1, sets the main
 * canvas scaler from that class, and applies per-scene changes to scroll limits, scales and
 * positions. One instance survives scene loads; any later copy makes that instance run CheckScene
 * for the newly loaded scene and then removes itself. The class chosen in CheckSpecificChanges is
 * kept in actualScale, so the LAYERS_SETTED event that arrives later can move and scale the
 * scene's layers to match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DALVIVAN_AspectRatioManager : MonoBehaviour, IListener
{
    /// <summary>
    /// Set by the first Awake and never cleared here; every later copy defers to it.
    /// </summary>
    static DALVIVAN_AspectRatioManager instance = null;
    /// <summary>
    /// Last class passed to CheckSpecificChanges (-1, 0 or 1). It starts at 0, and the Loading
    /// scene never changes it, so OnEvent acts on the class of the last non-Loading scene.
    /// </summary>
    private int actualScale;

    public static DALVIVAN_AspectRatioManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {

        // The first instance keeps itself across scene loads and adjusts the scene it starts in.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            CheckScene();
        }
        else
        {
            // A second copy means a scene holding this component was loaded. The surviving
            // instance re-checks that scene, then only this component is destroyed and its
            // GameObject stays in place.
            instance.CheckScene();
            DestroyImmediate(this);
        }
    }

    void Start()
    {
        // Runs after Awake; a copy destroyed in Awake never gets here, so only the surviving
        // instance listens.
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.LAYERS_SETTED, this);
    }

    /// <summary>
    /// Re-runs every adjustment for the active scene. It needs Camera.main and, outside Loading, an
    /// object tagged mainCanvas with a CanvasScaler, or a null reference is thrown.
    /// </summary>
    public void CheckScene()
    {
        Camera cam = Camera.main;
        // Width over height in pixels; the float cast keeps the division from truncating, e.g.
        // 1920x1080 gives 1.778.
        float windowaspect = (float)Screen.width / Screen.height;

        CheckUnsupportedRatios(cam, windowaspect);

        // The Loading scene gets only the camera rectangle; its canvas is not touched and
        // actualScale keeps its previous value.
        if (SceneManager.GetActiveScene().name != "Loading")
        {

            CanvasScaler mainCanvasScaler = GameObject.FindWithTag("mainCanvas").GetComponent<CanvasScaler>();

            CheckSpecificChanges(MatchScale(mainCanvasScaler, windowaspect));
        }

    }

    /// <summary>
    /// Shrinks the camera viewport to the nearest edge of the supported band and centres it;
    /// screens inside the band leave cam.rect as it is.
    /// </summary>
    private void CheckUnsupportedRatios(Camera cam, float windowaspect)
    {

        float narrowestAspect = 4f / 3f;
        float widestAspect = 21f / 9f;//2.3333333f

        float scaleToWidest = windowaspect / widestAspect;
        float scaleToNarrowest = windowaspect / narrowestAspect;

        // Narrower than 4:3, e.g. 5:4 (1.25): scaleToNarrowest is 0.9375, so the viewport gets
        // full width, 0.9375 height and y of 0.03125, leaving equal bars above and below.
        if (scaleToNarrowest < 1.0f)
        {
            Rect rect = cam.rect;

            rect.width = 1.0f;
            rect.height = scaleToNarrowest;
            rect.x = 0;
            rect.y = (1.0f - scaleToNarrowest) / 2.0f;

            cam.rect = rect;

        }
        else if (scaleToWidest > 1.0f)
        {
            // Wider than 21:9, e.g. 2560x1080 (2.370): scaleToWidest is about 1.016, so the
            // viewport width becomes about 0.984 with x about 0.008, leaving equal bars at the
            // sides.
            float fixedscalex = 1.0f / scaleToWidest;

            Rect rect = cam.rect;

            rect.width = fixedscalex;
            rect.height = 1.0f;
            rect.x = (1.0f - fixedscalex) / 2.0f;
            rect.y = 0;

            cam.rect = rect;
        }


    }

    /// <summary>
    /// Divides the aspect by 16:9 (1.778). Outside a 5% band (aspect about 1.689 to 1.867) it makes
    /// the canvas match width (0) or height (1); inside the band the scaler's match value is left
    /// alone.
    /// </summary>
    private int MatchScale(CanvasScaler canvasScaler, float windowaspect)
    {
        float scale = 16f / 9f;
        float scalewidth = windowaspect / scale;

        // E.g. 4:3 gives 1.333 / 1.778 = 0.75 and 16:10 gives 0.9, both class -1.
        if (scalewidth < 0.95f)
        {
            canvasScaler.matchWidthOrHeight = 0f;
            return -1; //Teléfonos alargados
        }
        else if (scalewidth > 1.05f)
        {
            // E.g. 2:1 gives 2.0 / 1.778 = 1.125, so class 1.
            canvasScaler.matchWidthOrHeight = 1f;
            return 1; //iPad
        }
        else
        {
            return 0; //Perfecto
        }
    }

    /// <summary>
    /// Stores the class first, then applies the changes for the active scene by name. Scenes not
    /// listed, and listed scenes with empty cases, change nothing.
    /// </summary>
    private void CheckSpecificChanges(int scale)
    {
        actualScale = scale;
        switch (SceneManager.GetActiveScene().name)
        {
            case "MainMenu":
                SpecificMainMenu(scale);
                CheckMainBar(scale);
                break;
            case "Fight":
                SpecificFight(scale);

                break;
            case "CharacterProfile":
                CheckMainBar(scale);
                SpecificCharacterProfile(scale);

                break;
            case "Characters":
                SpecificCharacters(scale);
                CheckMainBar(scale);

                break;
            case "DailyRewards":

                break;
            case "LevelFailed":

                break;
            case "Loading":

                break;
            case "Map":
                CheckMainBar(scale);
                SpecificMap(scale);

                break;
            case "PartySelection":
                CheckMainBar(scale);

                break;
            case "Rewards":
                CheckMainBar(scale);
                break;
			case "SearchItems":
				CheckMainBar(scale);
                SpecificSearchItem(scale);
				break;
            case "Shop":
                CheckMainBar(scale);

                break;
            case "UnlockedCharacter":
				break;
			case "WorldSelection":
                SpecificWorldSelection(scale);
                CheckMainBar(scale);
				break;
		}
	}

    private void SpecificMainMenu(int scale)
    {
        switch (scale)
        {
            case 0:
                break;
            case 1:
                break;
            case -1:
				break;
		}
	}

    /// <summary>
    /// Only class 1 has an effect here; the other classes leave the Scroll object's LimitMap as the
    /// scene set it.
    /// </summary>
    private void SpecificWorldSelection(int scale) {
        switch(scale) {
            case 0:
                break;
            case 1:
            GameObject.Find("Scroll").GetComponent<LimitMap>().LimitLeft = 0.5f;
            break;
            case -1:

            break;
        }
    }

    /// <summary>
    /// Sets the lower movement limit of the Characters Panel by class: 1 for class 1, 1.23 for -1;
    /// class 0 keeps the scene's value.
    /// </summary>
    private void SpecificCharacters(int scale)
    {
        switch (scale)
        {
            case 0:
                break;
            case 1:
                GameObject.Find("Characters Panel").GetComponent<DALVIVAN_LimitQuestMovement>().LimitDown = 1f;

                break;
            case -1:
            GameObject.Find("Characters Panel").GetComponent<DALVIVAN_LimitQuestMovement>().LimitDown = 1.23f;

            break;
        }
    }

    /// <summary>
    /// Only class -1 changes anything. It sets the up and down limits of Quests-SubGrid and
    /// Achievements-SubGrid, found under Main Bar through TransformUtils.RecursiveFindChild, so
    /// each scene that calls this needs an object named Main Bar.
    /// </summary>
    private void CheckMainBar(int scale)
    {
        switch (scale)
        {
            case 0:
                break;
            case 1:
                break;
            case -1:
			TransformUtils.RecursiveFindChild(GameObject.Find("Main Bar").transform, "Quests-SubGrid").GetComponent<DALVIVAN_LimitQuestMovement>().LimitUp = -0.63f;
			TransformUtils.RecursiveFindChild(GameObject.Find("Main Bar").transform, "Quests-SubGrid").GetComponent<DALVIVAN_LimitQuestMovement>().LimitDown = 0.69f;

			TransformUtils.RecursiveFindChild(GameObject.Find("Main Bar").transform, "Achievements-SubGrid").GetComponent<DALVIVAN_LimitQuestMovement>().LimitUp = -0.82f;
			TransformUtils.RecursiveFindChild(GameObject.Find("Main Bar").transform, "Achievements-SubGrid").GetComponent<DALVIVAN_LimitQuestMovement>().LimitDown = 3.33f;

			break;
		}
	}

    /// <summary>
    /// Hands the class, 0 included, to the game manager as AspectRatioFactor, then rescales the
    /// special attack FX object only for -1 and 1.
    /// </summary>
    private void SpecificFight(int scale) {
        GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().AspectRatioFactor = scale;
        if (scale < 0)
        {
            // The two-argument Vector3 constructor sets z to 0, so class -1 gives a scale of (1.3,
            // 1.3, 0).
            GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().GetSpecialAttackFXObject().transform.localScale = new Vector3(1.3F, 1.3F);
        }
        else if (scale > 0)
        {
            GameObject.Find("GameManager").GetComponent<DALVIVAN_GameManager>().GetSpecialAttackFXObject().transform.localScale = new Vector3(1.3F, 1f, 3.0f);
        }
    }

    /// <summary>
    /// Gives each map from DALVIVAN_MapMenu.GetMaps a left scroll limit chosen by its index and a
    /// right limit of 0. Maps past index 7 are not changed, and class 0 changes nothing.
    /// </summary>
    private void SpecificMap(int scale)
    {
        switch (scale)
        {
            case 0:
                break;
            case 1:
                    // Class 1 changes only limits; the maps keep their scale.
                    GameObject[] maps1 = GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().GetMaps();
                    for (int i = 0; i < maps1.Length; i++)
                    {
                        LimitMap li = maps1[i].GetComponent<LimitMap>();

                        switch (i)
                        {
                            case 0:
                                li.LimitLeft = 0f;
                                li.LimitRight = 0f;
                                break;
                            case 1:
                                li.LimitLeft = 0f;
                                li.LimitRight = 0f;
                                break;
                            case 2:
                                li.LimitLeft = 0f;
                                li.LimitRight = 0f;
                                break;
                            case 3:
                                li.LimitLeft = 0.21f;
                                li.LimitRight = 0f;
                                break;
                            case 4:
                                li.LimitLeft = 0.42f;
                                li.LimitRight = 0f;
                                break;
                            case 5:
                                li.LimitLeft = 0.21f;
                                li.LimitRight = 0f;
                                break;
                            case 6:
                                li.LimitLeft = 0.21f;
                                li.LimitRight = 0f;
                                break;
                            case 7:
                                li.LimitLeft = 0.71f;
                                li.LimitRight = 0f;
                                break;
                        }
                    }

                break;
            case -1:
                    // Class -1 also enlarges every map to 1.35 before setting its limits, and each
                    // index gets a larger left limit than under class 1.
                    GameObject[] maps = GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_MapMenu>().GetMaps();
                    for (int i = 0; i < maps.Length; i++)
                    {
                        LimitMap li = maps[i].GetComponent<LimitMap>();
                        maps[i].transform.localScale = Vector3.one * 1.35f;
                        switch (i)
                        {
                            case 0:
                                li.LimitLeft = 0.43f;
                                li.LimitRight = 0f;
                                break;
                            case 1:
                                li.LimitLeft = 0.43f;
                                li.LimitRight = 0f;
                                break;
                            case 2:
                                li.LimitLeft = 0.83f;
                                li.LimitRight = 0f;
                                break;
                            case 3:
                                li.LimitLeft = 1.1f;
                                li.LimitRight = 0f;
                                break;
                            case 4:
                                li.LimitLeft = 1.36f;
                                li.LimitRight = 0f;
                                break;
                            case 5:
                                li.LimitLeft = 1.14f;
                                li.LimitRight = 0f;
                                break;
                            case 6:
                                li.LimitLeft = 1.14f;
                                li.LimitRight = 0f;
                                break;
                            case 7:
                                li.LimitLeft = 1.5f;
                                li.LimitRight = 0f;
                                break;
                        }
                    }
    
                break;
            }
        }


        /// <summary>
        /// Only a positive class sets a limit, passing 0.15 to the search items menu.
        /// </summary>
        private void SpecificSearchItem(int scale) {
            if(scale > 0) {
                GameObject.Find("MenuManager(NotSingleton)").GetComponent<DALVIVAN_SearchItemsMenu>().SetLimit(0.15f);
            }  else {
                
            }
        }

	private void SpecificCharacterProfile(int scale) {
		switch (scale)
		{
			case 0:
				break;
			case 1:
            
                
				break;
			case -1:
                // Class -1 shrinks the object named Car and moves it 1.5 world units right. Both
                // are applied to the current values rather than assigned, so each call in the same
                // scene compounds: scale 0.85, then 0.7225, and another 1.5 units.
                GameObject car = GameObject.Find("Car");
                car.transform.localScale *= 0.85f;
                
                car.transform.position += Vector3.right * 1.5f;
                break;
        }
	}

    /// <summary>
    /// Acts on actualScale from the last CheckSpecificChanges, so the scene's changes must have run
    /// first; class 0 does nothing. Class 1 needs an object named Layers with at least one child,
    /// and class -1 needs at least four.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.LAYERS_SETTED:
                if (actualScale > 0)
                {
                    Transform currentLayer = GameObject.Find("Layers").transform;
                    // Translate moves in the child's own space; the Vector2 scale becomes a
                    // Vector3 with z 0.
                    currentLayer.GetChild(0).Translate(Vector2.up * -2.75f);
                    currentLayer.GetChild(0).localScale = new Vector2(1.32f, 1.32f);
                }
                else if (actualScale < 0)
                {
                    // Class -1 also widens the orthographic view to 9.2 before moving children 0,
                    // 1 and 3 and stretching child 2 vertically.
                    Camera.main.orthographicSize = 9.2f;
                    Transform currentLayer = GameObject.Find("Layers").transform;
                    currentLayer.GetChild(0).Translate(Vector2.up * 1.1f);
                    currentLayer.GetChild(0).localScale = Vector3.one * 1.1f;
                    currentLayer.GetChild(1).Translate(Vector2.up * 1.15f);
                    currentLayer.GetChild(3).Translate(Vector2.up * -1.85f);
                    currentLayer.GetChild(2).localScale = new Vector2(1f, 1.32f);
                }
                break;
        }
    }

    /// <summary>
    /// Reclassifies the current screen with the same thresholds as MatchScale but touches no canvas
    /// and ignores actualScale, so after a resize it can differ from the stored class.
    /// </summary>
    public int GetActualScale()
    {
        float scale = 16f / 9f;
        float scalewidth = ((float)Screen.width / Screen.height) / scale;

        if (scalewidth < 0.95f)
        {
            return -1; //Teléfonos alargados
        }
        else if (scalewidth > 1.05f)
        {
            return 1; //iPad
        }
        else
        {
            return 0; //Perfecto
        }
    }
}
