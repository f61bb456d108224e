/*
 * Sets up a level when the scene starts, with almost every step chosen by the numeric game mode
 * read from GlobalVariables. It copies the level settings, adjusts the camera for wide screens and
 * shows the mode's tutorial if its flag is unset. It then keeps the interface pieces that mode
 * uses on LevelControler.Instance and destroys the rest, building a grid of randomly cropped scene
 * parts in mode 6. Next it gathers the hidden objects and their sounds, picks which objects must
 * be found and which are listed in the interface, and saves the last world, level and two object
 * names in GlobalVariables for the next replay. StartGameplay runs only after all of this.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameplayManager : MonoBehaviour
{
    private void Start()
    {
        // The mode number is copied once here, and every later branch in this method tests this
        // field rather than the global.
        gameMode = GlobalVariables.gameMode;
        // This count drives how many scene parts mode 6 creates, how many objects are picked for
        // searching and the denominator shown in mode 7.
        hiddenObjectsNumber = GetNumberOfHiddenObjects();

        // Modes 2 and 3 share the second offered-count setting, mode 6 uses the third, and every
        // other mode uses the first.
        if (gameMode == 2 || gameMode == 3)
            numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching2;
        else if (gameMode == 6)
            numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching3;
        else
            numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching;

        // These settings are copied here; this method reads only timeAttackModeTime from among
        // them, in mode 1.
        hintCountDownTime = GlobalVariables.hintCountDownTime;
        timeAttackModeTime = GlobalVariables.timeAttackModeTime;
        basicPointsValue = GlobalVariables.basicPointsValue;
        maxBonusPointsMultiplier = GlobalVariables.maxBonusMultiplier;
        bonusTime = GlobalVariables.bonusTime;
        coinsCollected = 0;
        isMovingZoomedImage = false;
        isZooming = false;
        isZoomedIn = false;

        // Mode 6 takes its parts holder from the scene prefab's canvas instead of the scene's
        // object holder, because the parts it searches for are generated later in this method.
        if (gameMode != 6)
            hiddenObjectsHolder = GameObject.Find("SceneHolder/ObjectsHolder");
        else
            hiddenObjectsHolder = GameObject.Find("ScenePrefab/Canvas/GameplayPanel/ScenePartsHolder");

        Camera mainCamera = Camera.main;
        // Only screens wider than 2:1 get this fixed camera size, and CameraZoom's maximum is set
        // to match so zooming out stops at the same size.
        if (mainCamera.aspect > 2f)
        {
            mainCamera.orthographicSize = 4.98f;
            mainCamera.GetComponent<CameraZoom>().maxCameraSize = 4.98f;
            // Mode 7 has a second camera that must show the same area as the main camera.
            if (gameMode == 7)
                GameObject.Find("SecondCamera").GetComponent<Camera>().orthographicSize = 4.98f;
        }

        // The flag starts as true, so a mode outside 0 to 9, such as 10, never shows a tutorial.
        bool tutorialCompleted = true;
        switch (gameMode)
        {
            case 0: tutorialCompleted = GlobalVariables.tutorialCompletedRegular; break;
            case 1: tutorialCompleted = GlobalVariables.tutorialCompletedTimeAttack; break;
            case 2: tutorialCompleted = GlobalVariables.tutorialCompletedPictures; break;
            case 3: tutorialCompleted = GlobalVariables.tutorialCompletedSilhouettes; break;
            case 4: tutorialCompleted = GlobalVariables.tutorialCompletedAnagram; break;
            case 5: tutorialCompleted = GlobalVariables.tutorialCompletedFlashlight; break;
            case 6: tutorialCompleted = GlobalVariables.tutorialCompletedSceneParts; break;
            case 7: tutorialCompleted = GlobalVariables.tutorialCompletedFindTheDifference; break;
            case 8: tutorialCompleted = GlobalVariables.tutorialCompletedMosaicGame; break;
            case 9: tutorialCompleted = GlobalVariables.tutorialCompletedMemoryGame; break;
        }

        if (!tutorialCompleted)
        {
            // The tutorial copy is named after its prefab and moved under the menu manager. Zero
            // offsets put its edges on its anchors, and the scale reset undoes any change to scale
            // from reparenting.
            tutorialObject = Object.Instantiate(tutorialPrefab).transform;
            tutorialObject.name = tutorialPrefab.name;
            tutorialObject.SetParent(menuManager.transform);
            RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
            tutorialRect.offsetMin = Vector2.zero;
            tutorialRect.offsetMax = Vector2.zero;
            tutorialObject.localScale = Vector3.one;
        }

        LevelControler level = LevelControler.Instance;

        // Each case picks the hidden-object interface prefab and holder its mode uses and destroys
        // the objects other modes need. Modes 0 and 4 share one case. Case 10 is the only one that
        // keeps level.storyCanvas. Only case 1 keeps the time-attack timer and destroys the
        // regular timerHolder.
        switch (gameMode)
        {
            case 0:
            case 4:
                level.hiddenObjectInterfacePrefab = level.textHOInterfacePrefab;
                level.textHOHolder.SetActive(true);
                level.hiddenObjectsHolderInterface = level.textHOHolder.transform;
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;

            case 1:
                level.hiddenObjectInterfacePrefab = level.textHOInterfacePrefab;
                level.textHOHolder.SetActive(true);
                level.hiddenObjectsHolderInterface = level.textHOHolder.transform;
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                // The cast applies before the division, so a time of 150.7 gives 150 / 60 = 2
                // minutes and 150.7 % 60 = 30.7 seconds.
                level.timeAttackTimerHolder.minutes = (int)timeAttackModeTime / 60;
                level.timeAttackTimerHolder.seconds = timeAttackModeTime % 60f;
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timerHolder);
                break;

            case 2:
                level.hiddenObjectInterfacePrefab = level.picturesHOInterfacePrefab;
                level.picturesHOHolder.SetActive(true);
                level.hiddenObjectsHolderInterface = level.picturesHOHolder.transform;
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;

            case 3:
                level.hiddenObjectInterfacePrefab = level.silhouettesHOInterfacePrefab;
                level.silhouettesHOHolder.SetActive(true);
                level.hiddenObjectsHolderInterface = level.silhouettesHOHolder.transform;
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;

            // Mode 5 is the only case that keeps flashLightHolder.
            case 5:
                level.hiddenObjectInterfacePrefab = level.textHOInterfacePrefab;
                level.textHOHolder.SetActive(true);
                level.hiddenObjectsHolderInterface = level.textHOHolder.transform;
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;

            case 6:
            {
                level.hiddenObjectInterfacePrefab = level.scenePartsHOInterfacePrefab;
                level.scenePartsHOHolder.SetActive(true);
                level.hiddenObjectsHolderInterface = level.scenePartsHOHolder.transform;
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                // Mode 6 drops the normal scene objects and camera zooming, and keeps
                // textureRenderCamera because its target texture feeds every generated part.
                Object.Destroy(GameObject.Find("SceneHolder/ObjectsHolder"));
                Object.Destroy(mainCamera.GetComponent<CameraZoom>());

                // Each part shows a crop 0.272 wide and 0.092 high in texture coordinates. Because
                // uvX is at most 0.58 and uvY at most 0.88, every crop ends within the texture, at
                // 0.852 and 0.972.
                float partWidth = 0.272f;
                float partHeight = 0.092f;
                for (int i = 0; i < hiddenObjectsNumber; i++)
                {
                    GameObject part = Object.Instantiate(level.scenePartPrefab, Vector3.zero, Quaternion.identity);
                    part.transform.parent = hiddenObjectsHolder.transform;
                    part.transform.localScale = Vector3.one;
                    part.transform.localPosition = Vector3.zero;
                    part.AddComponent<ObjectProperties>();
                    ObjectProperties partProperties = part.GetComponent<ObjectProperties>();
                    // The object name and the GameObject name are both set to Part1, Part2 and so
                    // on, numbered from one.
                    partProperties.objectName = "Part" + (i + 1).ToString();
                    part.name = "Part" + (i + 1).ToString();
                    partProperties.objectPosition = Vector3.zero;

                    float uvX = Random.Range(0f, 0.58f);
                    float uvY = Random.Range(0.16f, 0.88f);
                    // The fixed GetChild(0) chain requires the part prefab to hold its RawImage
                    // three levels deep under the root. The same path is used later to copy the
                    // crop into the interface.
                    RawImage partImage = part.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>();
                    partImage.texture = textureRenderCamera.GetComponent<Camera>().targetTexture;
                    partImage.uvRect = new Rect(uvX, uvY, partWidth, partHeight);
                    // The crop centre is mapped onto a 1080-unit square centred on the holder, so
                    // the part sits over the same spot it shows. For uvX 0.2 and uvY 0.5, x = 1080
                    // × 0.336 − 540 = −177.12 and y = 1080 × 0.546 − 540 = 49.68.
                    part.transform.localPosition = new Vector2(1080f * (uvX + partWidth / 2f) - 540f, 1080f * (uvY + partHeight / 2f) - 540f);
                }

                // The holder is scaled by 1.778 divided by the camera aspect. An aspect of 1.778
                // keeps scale 1, and an aspect of 2.0 gives about 0.889.
                float holderScale = 1.778f / mainCamera.aspect;
                hiddenObjectsHolder.transform.localScale = new Vector3(holderScale, holderScale, 1f);
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;
            }

            case 7:
            {
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                // The main camera draws only the left half of the viewport and loses zooming, so
                // both halves stay aligned.
                mainCamera.rect = new Rect(new Vector2(0f, 0f), new Vector2(0.5f, 1f));
                Object.Destroy(mainCamera.GetComponent<CameraZoom>());

                // A random horizontal offset of up to a quarter of halfScreenWidth is applied,
                // left or right with equal chance, to both cameras so they frame the same region.
                // Picking objects later depends on this position.
                float cameraOffset = Random.Range(0f, halfScreenWidth / 2f);
                if (Random.Range(0, 2) == 0)
                    cameraOffset = -cameraOffset;
                mainCamera.transform.position = new Vector3(cameraOffset, 0f, -10f);
                findTheDifferenceCamera.transform.position = new Vector3(cameraOffset, 0f, -10f);

                level.bonusPointsTimeBar.enabled = false;
                level.bonusProgressHolder.SetActive(false);
                // The shared bar reference is swapped to the mode's own progress image, so later
                // code, including the fill reset at the end of Start, acts on that image.
                level.bonusPointsTimeBar = level.findTheDifferenceBonusProgressImage;
                level.findTheDifferenceText.text = "0";
                // The counter starts as 0 next to "/N", where N is the number of objects to find.
                level.findTheDifferenceRequirementText.text = "/" + hiddenObjectsNumber.ToString();
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;
            }

            // Mode 8 keeps the mosaic panel and textureRenderCamera, destroys the card panel and
            // removes the hidden-object holder itself.
            case 8:
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                level.bonusPointsTimeBar.enabled = false;
                level.bonusProgressHolder.SetActive(false);
                Object.Destroy(mainCamera.GetComponent<CameraZoom>());
                Object.Destroy(hiddenObjectsHolder);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;

            // Mode 9 is the reverse of mode 8: it keeps cardGamePanelHolder and destroys the
            // mosaic panel's parent and textureRenderCamera.
            case 9:
                mainCamera.GetComponent<Animator>().enabled = false;
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                level.bonusPointsTimeBar.enabled = false;
                level.bonusProgressHolder.SetActive(false);
                Object.Destroy(mainCamera.GetComponent<CameraZoom>());
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.storyCanvas);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;

            // Mode 10 hides the hint button, destroys the pause button, the scene objects and the
            // timer, and keeps the story canvas.
            case 10:
                level.hintButtonAnimator.gameObject.SetActive(false);
                Object.Destroy(GameObject.Find("GameplayPanel/PauseButton"));
                Object.Destroy(GameObject.Find("SceneHolder/ObjectsHolder"));
                Object.Destroy(mainCamera.GetComponent<CameraZoom>());
                Object.Destroy(flashLightHolder);
                Object.Destroy(findTheDifferenceCamera);
                Object.Destroy(level.findTheDifferenceFrameHolder);
                level.bonusPointsTimeBar.enabled = false;
                level.bonusProgressHolder.SetActive(false);
                Object.Destroy(level.timerHolder);
                Object.Destroy(level.mosaicGamePanelHolder.transform.parent.gameObject);
                Object.Destroy(cardGamePanelHolder);
                Object.Destroy(textureRenderCamera);
                Object.Destroy(level.timeAttackTimerHolder.gameObject);
                break;
        }

        if (gameMode != 6)
        {
            // FindObjectsOfType returns the active ObjectProperties anywhere in the scene.
            listOfAllHiddenObjects = Object.FindObjectsOfType<ObjectProperties>();
        }
        else
        {
            // Mode 6 reads the generated parts straight from its holder's children instead. The
            // scene objects destroyed above still exist until the end of the frame, because
            // Object.Destroy is deferred, so a scene-wide search could return them too.
            int partCount = hiddenObjectsHolder.transform.childCount;
            listOfAllHiddenObjects = new ObjectProperties[partCount];
            for (int i = 0; i < partCount; i++)
                listOfAllHiddenObjects[i] = hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>();
        }

        remainingHiddenObjectsList = new List<ObjectProperties>();
        currentHiddenObjects = new List<ObjectProperties>();
        ambientAndIdleSounds = new List<AudioSource>();

        // Ambient sounds are optional: without an AmbientSoundsHolder, only the idle sounds
        // collected below go into the list.
        GameObject ambientSoundsHolder = GameObject.Find("AmbientSoundsHolder");
        if (ambientSoundsHolder != null)
        {
            foreach (Transform soundTransform in ambientSoundsHolder.transform)
                ambientAndIdleSounds.Add(soundTransform.GetComponent<AudioSource>());
        }

        foreach (ObjectProperties hiddenObject in listOfAllHiddenObjects)
        {
            // An object with an idle sound must have an AudioSource at
            // AnimationHolder/AudioHolder, and that source is added alongside the ambient ones.
            if (hiddenObject.soundIdle != null)
                ambientAndIdleSounds.Add(hiddenObject.transform.Find("AnimationHolder/AudioHolder").GetComponent<AudioSource>());
        }

        // An index of -1 means that no object is hinted yet.
        hintedObjectIndex = -1;
        remainingHiddenObjectsList.Clear();
        currentHiddenObjects.Clear();

        // Modes 1, 8, 9 and 10 skip this selection. Mode 1 has its own branch below, and modes 8,
        // 9 and 10 pick no hidden objects here.
        if (gameMode != 1 && gameMode != 8 && gameMode != 9 && gameMode != 10)
        {
            int selectedCount = 0;

            // Only modes 0, 4 and 5 reach the replay step. Modes 2, 3, 6 and 7 instead clear the
            // stored names here, although the code after the shuffle stores two new names for them
            // as well.
            if (gameMode != 7 && gameMode != 2 && gameMode != 3 && gameMode != 6)
            {
                if (GlobalVariables.lastPlayedWorld == GlobalVariables.selectedWorld
                    && GlobalVariables.lastPlayedLevel == GlobalVariables.selectedLevel
                    && GlobalVariables.lastTwoObjects != string.Empty)
                {
                    // When the same world and level are replayed, the two stored names, for
                    // example "Cup,Key", are added first so they appear again. After both are
                    // found, the string is cleared and the search stops.
                    string[] lastObjectNames = GlobalVariables.lastTwoObjects.Split(',');
                    foreach (ObjectProperties hiddenObject in listOfAllHiddenObjects)
                    {
                        if (hiddenObject.objectName == lastObjectNames[0] || hiddenObject.objectName == lastObjectNames[1])
                        {
                            remainingHiddenObjectsList.Add(hiddenObject);
                            selectedCount++;
                            if (selectedCount == 2)
                            {
                                GlobalVariables.lastTwoObjects = string.Empty;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                GlobalVariables.lastTwoObjects = string.Empty;
            }

            // The candidate filter depends on the mode. Mode 7 keeps objects whose x lies within
            // halfScreenWidth / 2 − 0.3 of the camera, for example |x − 1.5| ≤ 1.7 when
            // halfScreenWidth is 4 and the offset is 1.5. Mode 2 needs a sprite, and mode 3 needs
            // a sprite and the silhouette flag.
            List<ObjectProperties> candidates = new List<ObjectProperties>();
            foreach (ObjectProperties hiddenObject in listOfAllHiddenObjects)
            {
                bool isCandidate;
                if (gameMode == 7)
                    isCandidate = Mathf.Abs(hiddenObject.transform.position.x - mainCamera.transform.position.x) <= halfScreenWidth / 2f - 0.3f;
                else if (gameMode == 2)
                    isCandidate = hiddenObject.objectSprite != null;
                else if (gameMode == 3)
                    isCandidate = hiddenObject.objectSprite != null && hiddenObject.isSilhouette;
                else
                    isCandidate = true;

                if (isCandidate)
                    candidates.Add(hiddenObject);
            }

            // Random draws are repeated, and duplicates are skipped by the Contains check. The
            // loop ends only once hiddenObjectsNumber distinct objects are held, so the candidates
            // must supply enough distinct objects.
            while (selectedCount < hiddenObjectsNumber)
            {
                ObjectProperties candidate = candidates[Random.Range(0, candidates.Count)];
                if (!remainingHiddenObjectsList.Contains(candidate))
                {
                    remainingHiddenObjectsList.Add(candidate);
                    selectedCount++;
                }
            }

            this.ShuffleListElements(remainingHiddenObjectsList);
            GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
            GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;
            // The first two objects of the new shuffled list are stored for the next replay, in
            // place of any names left from another level. This needs at least two picked objects.
            GlobalVariables.lastTwoObjects = remainingHiddenObjectsList[0].objectName + "," + remainingHiddenObjectsList[1].objectName;

            // Each pass of this loop moves one random remaining object into currentHiddenObjects,
            // gives it an interface entry and switches on its collider.
            if (gameMode != 7)
            {
                int offeredCount = 0;
                while (offeredCount < numberOfOfferedObjectsForSearching)
                {
                    int index = Random.Range(0, remainingHiddenObjectsList.Count);
                    GameObject entry = Object.Instantiate(level.hiddenObjectInterfacePrefab, Vector3.zero, level.hiddenObjectInterfacePrefab.transform.rotation);
                    entry.transform.SetParent(level.hiddenObjectsHolderInterface);
                    entry.transform.localScale = Vector3.one;

                    ObjectProperties hiddenObject = remainingHiddenObjectsList[index];
                    // Scene parts keep their collider on the RawImage child, while other objects
                    // keep it on their sprite child.
                    string colliderPath = gameMode != 6 ? "AnimationHolder/ObjectSprite" : "AnimationHolder/RawImageHolder/ScenePartImage";
                    hiddenObject.transform.Find(colliderPath).GetComponent<Collider2D>().enabled = true;

                    currentHiddenObjects.Add(hiddenObject);
                    remainingHiddenObjectsList.RemoveAt(index);

                    HiddenObjectInterface entryInterface = entry.GetComponent<HiddenObjectInterface>();
                    switch (gameMode)
                    {
                        case 0:
                        case 5:
                            entryInterface.hiddenObjectText.text = hiddenObject.translation;
                            break;

                        case 1:
                            entryInterface.imagesGameplayHolder.SetActive(false);
                            entryInterface.hiddenObjectText.text = hiddenObject.translation;
                            break;

                        case 2:
                        {
                            entryInterface.hiddenObjectImage.sprite = hiddenObject.objectSprite;
                            Rect spriteRect = hiddenObject.objectSprite.textureRect;
                            RectTransform imageRect = entryInterface.hiddenObjectImage.GetComponent<RectTransform>();
                            // For example, a 64 × 40 sprite gets a 70-high image, while a 64 × 90
                            // sprite gets 150.
                            float imageHeight = (spriteRect.height < 70f && spriteRect.width < 70f) ? 70f : 150f;
                            imageRect.sizeDelta = new Vector2(imageRect.sizeDelta.x, imageHeight);
                            break;
                        }

                        case 3:
                        {
                            entryInterface.hiddenObjectImage.sprite = hiddenObject.objectSprite;
                            entryInterface.hiddenObjectImage.color = Color.black;
                            Rect spriteRect = hiddenObject.objectSprite.textureRect;
                            RectTransform imageRect = entryInterface.hiddenObjectImage.GetComponent<RectTransform>();
                            // As in the pictures case, small sprites (both sides under 70) get a
                            // 70-high image; all others get 150.
                            float imageHeight = (spriteRect.height < 70f && spriteRect.width < 70f) ? 70f : 150f;
                            imageRect.sizeDelta = new Vector2(imageRect.sizeDelta.x, imageHeight);
                            break;
                        }

                        case 4:
                            // Mode 4 shows the object's anagram text instead of its translation.
                            entryInterface.hiddenObjectText.text = hiddenObject.anagram;
                            break;

                        case 6:
                        {
                            // The entry's Image component, if any, is removed with
                            // DestroyImmediate, which takes effect within this call rather than at
                            // the end of the frame.
                            GameObject rawImageObject = entryInterface.hiddenObjectRawImage.gameObject;
                            Image placeholderImage = rawImageObject.GetComponent<Image>();
                            if (placeholderImage != null)
                                Object.DestroyImmediate(placeholderImage);

                            // The entry copies the part's texture and uvRect through the same
                            // child path used when the part was built, so the entry shows the same
                            // crop.
                            RawImage sourceImage = hiddenObject.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>();
                            RawImage targetImage = rawImageObject.GetComponent<RawImage>();
                            targetImage.texture = sourceImage.texture;
                            targetImage.uvRect = sourceImage.uvRect;
                            entryInterface.SetRawImage(targetImage);
                            break;
                        }
                    }

                    offeredCount++;
                    // This caps the number of entries at the number of objects to find, even when
                    // the offered-count setting is larger.
                    if (offeredCount == hiddenObjectsNumber)
                        break;
                }
            }
            else
            {
                // Mode 7 shows no entries: every picked object becomes current at once with its
                // collider on, and the remaining list is emptied.
                foreach (ObjectProperties hiddenObject in remainingHiddenObjectsList)
                {
                    currentHiddenObjects.Add(hiddenObject);
                    hiddenObject.transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;

                    // Each object goes to one of two layers, chosen at random. The layer is
                    // applied to the sprite-rendering children of AnimationHolder, to their
                    // sprite-rendering children and to every particle.
                    int layer = Random.Range(0, 2) == 0 ? 9 : 10;

                    foreach (Transform child in hiddenObject.transform.Find("AnimationHolder"))
                    {
                        if (child.GetComponent<SpriteRenderer>() == null)
                            continue;

                        child.gameObject.layer = layer;
                        if (child.childCount > 0)
                        {
                            foreach (Transform grandChild in child)
                            {
                                if (grandChild.GetComponent<SpriteRenderer>() != null)
                                    grandChild.gameObject.layer = layer;
                            }
                        }
                    }

                    foreach (Transform particle in hiddenObject.transform.Find("AnimationHolder/ParticlesHolder"))
                        particle.gameObject.layer = layer;
                }
                remainingHiddenObjectsList.Clear();
            }
        }
        else if (gameMode == 1)
        {
            // Mode 1 puts every hidden object in the pool and never reads or writes the stored
            // names. The offered count here has no cap from the number of objects to find.
            foreach (ObjectProperties hiddenObject in listOfAllHiddenObjects)
                remainingHiddenObjectsList.Add(hiddenObject);

            this.ShuffleListElements(remainingHiddenObjectsList);
            GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
            GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;

            for (int offered = 0; offered < numberOfOfferedObjectsForSearching; offered++)
            {
                int index = Random.Range(0, remainingHiddenObjectsList.Count);
                GameObject entry = Object.Instantiate(level.hiddenObjectInterfacePrefab, Vector3.zero, level.hiddenObjectInterfacePrefab.transform.rotation);
                entry.transform.SetParent(level.hiddenObjectsHolderInterface);
                entry.transform.localScale = Vector3.one;

                ObjectProperties hiddenObject = remainingHiddenObjectsList[index];
                hiddenObject.transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
                currentHiddenObjects.Add(hiddenObject);
                remainingHiddenObjectsList.RemoveAt(index);
                entry.GetComponent<HiddenObjectInterface>().hiddenObjectText.text = hiddenObject.translation;
            }
        }

        // When the interface camera's aspect is 1.98 or more, the Space element beside the bonus
        // bar's parent is set to a preferred width of 1740.
        if (level.interfaceCamera.aspect >= 1.98f)
            level.bonusPointsTimeBar.transform.parent.Find("Space").GetComponent<LayoutElement>().preferredWidth = 1740f;

        // The bar being reset is the mode 7 image when mode 7 swapped the reference above.
        level.bonusPointsTimeBar.fillAmount = 0f;
        gameplayManager = this;
        // StartGameplay is called last, after the lists, interface entries and settings are all in
        // place.
        StartGameplay();
    }
}
