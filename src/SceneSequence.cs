/*
 * Stages a short three-pose cutscene that ends in a snapshot, for tricks, falls and rescues.
 * InitSequence picks a SequenceParams set and a camera for the given SequenceType, hides every
 * other set and resets the shared avatars. One of StartSequenceTrick, StartSequenceFall or
 * StartSequenceSecours then dresses avatar1-3 and uses DOTween delayed calls to reveal them one
 * per second with a flash, dimming each earlier pose. EndSequence either returns to the ride
 * camera and runs the callback, or hands off to TakePhoto and TakePhoto2, which capture and store
 * photos before doing the same. InitSequence must run first, since every Start method reads
 * _sequence and StartSequenceTrick also reads camToUse.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SceneSequence : MonoBehaviour
{
    public GUITexture background;
    public Camera cameraJump;
    public Camera cameraSlide;
    public Camera cameraSecours;
    /// <summary>
    /// Camera chosen by InitSequence for the current sequence. StartSequenceFall and
    /// StartSequenceSecours overwrite it, and TakePhoto stops its animation.
    /// </summary>
    private Camera camToUse;
    public BodyAnimation avatar1;
    public BodyAnimation avatar2;
    public BodyAnimation avatar3;
    public GameObject propHolder;
    /// <summary>
    /// Last type passed to InitSequence.
    /// </summary>
    public SequenceType refType;
    /// <summary>
    /// Photo slot: for tricks it is the trick index passed to PhotoManager.AddPhotoTrick and
    /// Persistant.AddTrickDone, with -1 meaning no trick photo. For falls it indexes
    /// Persistant.arrFailMessage and is stepped upward by TakePhoto2.
    /// </summary>
    public int iIndexPhoto;
    /// <summary>
    /// Set by the Start methods: 0 for a trick, 1 for a fall, 2 for a rescue. EndSequence,
    /// TakePhoto and TakePhoto2 branch on it.
    /// </summary>
    public int iTypeSequence;
    /// <summary>
    /// One SequenceParams per SequenceType, picked in InitSequence. Each holds the scene objects,
    /// photos, background texture and the three avatar animation clips used here.
    /// </summary>
    public SequenceParams sequenceFrontFlip;
    public SequenceParams sequenceBackFlip;
    public SequenceParams sequenceRotation180;
    public SequenceParams sequenceRotation360;

    public SequenceParams sequenceFrontFlipGrab;
    public SequenceParams sequenceBackFlipGrab;
    public SequenceParams sequenceRotation180Grab;
    public SequenceParams sequenceRotation360Grab;

    public SequenceParams sequenceDafty;
    public SequenceParams sequenceEcart;
    public SequenceParams sequenceDroit;

    public SequenceParams sequenceCork;
    public SequenceParams sequenceRodeo;
    public SequenceParams sequenceBio;
    public SequenceParams sequenceMisty;

    public SequenceParams sequenceCorkGrab;
    public SequenceParams sequenceRodeoGrab;
    public SequenceParams sequenceBioGrab;
    public SequenceParams sequenceMistyGrab;

    public SequenceParams sequenceFlatSpin;
    public SequenceParams sequenceFlatSpinGrab;

    public SequenceParams sequenceSlide;
    public SequenceParams sequenceSlide50;
    public SequenceParams sequenceSlide50Nose;
    public SequenceParams sequenceSlide50Tail;

    public SequenceParams sequenceFall;
    public SequenceParams sequenceFallSlide;
    public SequenceParams sequenceFallSlide50;
    public SequenceParams sequenceFallStop;
    public SequenceParams sequenceFallGround;
    public SequenceParams sequenceFallEarly;
    public SequenceParams sequenceFallAfter;
    public SequenceParams sequenceFallWounded;

    public SequenceParams sequenceSecours;
    public SequenceParams sequenceRetablissement;

    /// <summary>
    /// Grab clips for the four flip and rotation grab types. One is picked at random and written
    /// into slot 1 of that sequence's animations array, so the change stays on the SequenceParams
    /// for later runs.
    /// </summary>
    public AnimationClip[] grabs;
    /// <summary>
    /// Selects the grab pose in ShowAvatar and the spin axis in Update: 0 and 1 spin on x, 2 and 3
    /// on y. InitSequence sets -1, which matches no case, so non-grab sequences neither spin nor
    /// get moved.
    /// </summary>
    public int iGrabRotation;

    /// <summary>
    /// Current sequence set by InitSequence. The delayed calls read it when they fire, not when
    /// they are scheduled.
    /// </summary>
    private SequenceParams _sequence;
    /// <summary>
    /// Run when the sequence finishes. If it is null, the flash panel is faded out instead.
    /// </summary>
    private SequenceCallback _callback;

    private TransformData _bkgTransform;
    private TransformData _camTransform;
    /// <summary>
    /// One cached transform per photo slot, filled the first time a sequence with photos at that
    /// slot is initialised. Later sequences restore their photo at the same slot to that cached
    /// transform. A sequence with more than three photos would index past this array.
    /// </summary>
    private TransformData[] _photoTransforms = new TransformData[3];

    /// <summary>
    /// Cleared by EndSequence and set by TakePhoto, so ResetMaterials brightens avatar2 only once
    /// per sequence end.
    /// </summary>
    private bool isMaterialReset;
    /// <summary>
    /// Gear list of the spawned rider when StartSequenceFall received a rider or NPC name. When it
    /// is non-null, TakePhoto builds a two-person fail photo.
    /// </summary>
    private List<string> refPnjGear;
    private bool isPnjMale;

    /// <summary>
    /// Rescuer outfit, built lazily the first time InitSequence gets SequenceType.Secours and
    /// reused by StartSequenceSecours. If no Secours init has run, StartSequenceSecours passes
    /// null.
    /// </summary>
    private List<string> gearSecourist;

    /// <summary>
    /// Scratch vectors and index kept as fields and overwritten freely by Update, InitSequence and
    /// TakePhoto.
    /// </summary>
    public Vector3 tempVec3;
    public Vector3 tempCamVec3;
    public int tempInt;

    /// <summary>
    /// Each frame, every avatar that is shown pushes the previous layer sideways, so earlier poses
    /// drift away while newer ones appear. The step is fixed per frame rather than scaled by
    /// Time.deltaTime. At 60 fps, for example, x moves by -0.0125 × 60 = -0.75 and z by 0.372 per
    /// second.
    /// </summary>
    public void Update()
    {
        // Active from t=0, so the prop holder drifts for the whole sequence.
        if (avatar1.gameObject.activeSelf)
        {
            tempVec3 = propHolder.transform.position;
            tempVec3.x += -0.0125F;
            tempVec3.z += 0.0062F;
            propHolder.transform.position = tempVec3;
        }

        // Once avatar2 is shown, avatar1 starts to drift. Avatar1 stays active after DisableAvatar
        // because that only dims it.
        if (avatar2.gameObject.activeSelf)
        {
            tempVec3 = avatar1.transform.position;
            tempVec3.x += -0.0125F;
            tempVec3.z += 0.0062F;
            avatar1.transform.position = tempVec3;
        }

        if (avatar3.gameObject.activeSelf)
        {
            tempVec3 = avatar2.transform.position;
            tempVec3.x += -0.0125F;
            tempVec3.z += 0.0062F;
            avatar2.transform.position = tempVec3;
        }

        // Only during the middle pose, between the 1 s and 2 s marks, does the grab avatar spin by
        // 0.75 degrees per frame, starting from the angles ShowAvatar set.
        if (avatar2.gameObject.activeSelf && !avatar3.gameObject.activeSelf)
        {
            switch (iGrabRotation)
            {
                case 0:
                    tempVec3 = avatar2.transform.localEulerAngles;
                    tempVec3.x += 0.75F;
                    avatar2.transform.localEulerAngles = tempVec3;
                    break;

                case 1:
                    tempVec3 = avatar2.transform.localEulerAngles;
                    tempVec3.x += 0.75F;
                    avatar2.transform.localEulerAngles = tempVec3;
                    break;

                case 2:
                    tempVec3 = avatar2.transform.localEulerAngles;
                    tempVec3.y += 0.75F;
                    avatar2.transform.localEulerAngles = tempVec3;
                    break;

                case 3:
                    tempVec3 = avatar2.transform.localEulerAngles;
                    tempVec3.y += 0.75F;
                    avatar2.transform.localEulerAngles = tempVec3;
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the shared scene, chooses data and camera for the given type, and shows that type's
    /// props. Call it before any Start method.
    /// </summary>
    public void InitSequence(SequenceType type)
    {
        refType = type;

        // Init scene
        propHolder.transform.localPosition = Vector3.zero;

        // Background starts one unit right of its rest position and eases left over 3.5 s, giving
        // a slow pan under the poses.
        background.gameObject.transform.localPosition = new Vector3(183.3f, 0.5f, 0.0f);
        background.gameObject.transform.DOLocalMove(new Vector3(182.3f, 0.5f, 0.0f), 3.5f).SetEase(Ease.OutQuad);

        // All three avatars share one base position. avatar2 also gets its base rotation and scale
        // back, because grab placement in ShowAvatar and the spin in Update change them.
        avatar1.transform.localPosition = new Vector3(-21.8F, -7.58F, -179.89F);
        avatar2.transform.localPosition = new Vector3(-21.8F, -7.58F, -179.89F);
        avatar3.transform.localPosition = new Vector3(-21.8F, -7.58F, -179.89F);

        avatar2.transform.localEulerAngles = new Vector3(0.7164001f, 118.4095f, -7.71228f);
        avatar2.transform.localScale = new Vector3(0.5855825f, 0.5855825f, 0.5855825f);

        // Every sequence's objects and all three cameras are turned off so only the chosen set,
        // and the camera enabled below, remain.
        SetObjectsActive(sequenceDroit, false);
        SetObjectsActive(sequenceFrontFlip, false);
        SetObjectsActive(sequenceBackFlip, false);
        SetObjectsActive(sequenceRotation180, false);
        SetObjectsActive(sequenceRotation360, false);
        SetObjectsActive(sequenceFrontFlipGrab, false);
        SetObjectsActive(sequenceBackFlipGrab, false);
        SetObjectsActive(sequenceRotation180Grab, false);
        SetObjectsActive(sequenceRotation360Grab, false);
        SetObjectsActive(sequenceDafty, false);
        SetObjectsActive(sequenceEcart, false);
        SetObjectsActive(sequenceCork, false);
        SetObjectsActive(sequenceRodeo, false);
        SetObjectsActive(sequenceBio, false);
        SetObjectsActive(sequenceMisty, false);
        SetObjectsActive(sequenceFlatSpin, false);
        SetObjectsActive(sequenceCorkGrab, false);
        SetObjectsActive(sequenceRodeoGrab, false);
        SetObjectsActive(sequenceBioGrab, false);
        SetObjectsActive(sequenceMistyGrab, false);
        SetObjectsActive(sequenceFlatSpinGrab, false);
        SetObjectsActive(sequenceSlide, false);
        SetObjectsActive(sequenceSlide50, false);
        SetObjectsActive(sequenceSlide50Nose, false);
        SetObjectsActive(sequenceSlide50Tail, false);
        SetObjectsActive(sequenceFall, false);
        SetObjectsActive(sequenceFallSlide, false);
        SetObjectsActive(sequenceFallSlide50, false);
        SetObjectsActive(sequenceFallStop, false);
        SetObjectsActive(sequenceFallGround, false);
        SetObjectsActive(sequenceFallEarly, false);
        SetObjectsActive(sequenceFallAfter, false);
        SetObjectsActive(sequenceFallWounded, false);
        SetObjectsActive(sequenceSecours, false);
        SetObjectsActive(sequenceRetablissement, false);
        cameraJump.gameObject.SetActive(false);
        cameraSlide.gameObject.SetActive(false);
        cameraSecours.gameObject.SetActive(false);
        // -1 for both values means no grab spin and no trick photo, unless the case below sets
        // them.
        iGrabRotation = -1;
        iIndexPhoto = -1;

        // Get data
        switch (type)
        {
            // TRICKS
            case SequenceType.FrontFlip:
                _sequence = sequenceFrontFlip;
                camToUse = cameraJump;
                iIndexPhoto = 0;
                break;
            case SequenceType.BackFlip:
                _sequence = sequenceBackFlip;
                camToUse = cameraJump;
                iIndexPhoto = 1;
                break;
            case SequenceType.Rotation_180:
                _sequence = sequenceRotation180;
                camToUse = cameraJump;
                iIndexPhoto = 2;
                break;
            case SequenceType.Rotation_360:
                _sequence = sequenceRotation360;
                camToUse = cameraJump;
                iIndexPhoto = 3;
                break;
            case SequenceType.Cork:
                _sequence = sequenceCork;
                camToUse = cameraJump;
                iIndexPhoto = 4;
                break;
            case SequenceType.Rodeo:
                _sequence = sequenceRodeo;
                camToUse = cameraJump;
                iIndexPhoto = 5;
                break;
            case SequenceType.Bio:
                _sequence = sequenceBio;
                camToUse = cameraJump;
                iIndexPhoto = 6;
                break;
            case SequenceType.Misty:
                _sequence = sequenceMisty;
                camToUse = cameraJump;
                iIndexPhoto = 7;
                break;
            case SequenceType.FlatSpin:
                _sequence = sequenceFlatSpin;
                camToUse = cameraJump;
                iIndexPhoto = 8;
                break;

            // Grab photo indices start at 9 plus the random grab index. For example, a grab index
            // of 2 gives photo 11. The fixed indices resume at 17.
            case SequenceType.FrontFlipGrab:
                {
                    _sequence = sequenceFrontFlipGrab;

                    tempInt = RandomGenerator.getRandomRange(0, grabs.Length);
                    _sequence.animations[1] = grabs[tempInt];
                    iIndexPhoto = 9 + tempInt;
                    iGrabRotation = 0;
                    camToUse = cameraJump;
                }
                break;
            case SequenceType.BackFlipGrab:
                {
                    _sequence = sequenceBackFlipGrab;

                    tempInt = RandomGenerator.getRandomRange(0, grabs.Length);
                    _sequence.animations[1] = grabs[tempInt];
                    iIndexPhoto = 9 + tempInt;
                    iGrabRotation = 1;
                    camToUse = cameraJump;
                }
                break;
            case SequenceType.Rotation_180Grab:
                {
                    _sequence = sequenceRotation180Grab;

                    tempInt = RandomGenerator.getRandomRange(0, grabs.Length);
                    _sequence.animations[1] = grabs[tempInt];
                    iIndexPhoto = 9 + tempInt;
                    iGrabRotation = 2;
                    camToUse = cameraJump;
                }
                break;
            case SequenceType.Rotation_360Grab:
                {
                    _sequence = sequenceRotation360Grab;

                    tempInt = RandomGenerator.getRandomRange(0, grabs.Length);
                    _sequence.animations[1] = grabs[tempInt];
                    iIndexPhoto = 9 + tempInt;
                    iGrabRotation = 3;
                    camToUse = cameraJump;
                }
                break;

            case SequenceType.CorkGrab:
                _sequence = sequenceCorkGrab;
                iIndexPhoto = 17;
                camToUse = cameraJump;
                break;
            case SequenceType.RodeoGrab:
                _sequence = sequenceRodeoGrab;
                iIndexPhoto = 18;
                camToUse = cameraJump;
                break;
            case SequenceType.BioGrab:
                _sequence = sequenceBioGrab;
                camToUse = cameraJump;
                iIndexPhoto = 19;
                break;
            case SequenceType.MistyGrab:
                _sequence = sequenceMistyGrab;
                camToUse = cameraJump;
                iIndexPhoto = 20;
                break;
            case SequenceType.FlatSpinGrab:
                _sequence = sequenceFlatSpinGrab;
                camToUse = cameraJump;
                iIndexPhoto = 21;
                break;

            case SequenceType.Dafty:
                _sequence = sequenceDafty;
                camToUse = cameraJump;
                iIndexPhoto = 22;
                break;
            case SequenceType.Ecart:
                _sequence = sequenceEcart;
                camToUse = cameraJump;
                iIndexPhoto = 23;
                break;
            case SequenceType.Droit:
                _sequence = sequenceDroit;
                camToUse = cameraJump;
                iIndexPhoto = 24;
                break;

            // Slide, fall, rescue and recovery cases leave iIndexPhoto at -1, so a trick-style
            // EndSequence for them takes no photo.
            case SequenceType.Slide:
                _sequence = sequenceSlide;
                camToUse = cameraSlide;

                break;
            case SequenceType.Slide50:
                _sequence = sequenceSlide50;
                camToUse = cameraSlide;

                break;
            case SequenceType.Slide50Nose:
                _sequence = sequenceSlide50Nose;
                camToUse = cameraSlide;

                break;
            case SequenceType.Slide50Tail:
                _sequence = sequenceSlide50Tail;
                camToUse = cameraSlide;

                break;

            case SequenceType.Fall:
                _sequence = sequenceFall;
                camToUse = cameraJump;
                break;
            case SequenceType.FallSlide:
                _sequence = sequenceFallSlide;
                camToUse = cameraSlide;
                break;
            case SequenceType.FallSlide50:
                _sequence = sequenceFallSlide50;
                camToUse = cameraJump;
                break;
            case SequenceType.FallStop:
                _sequence = sequenceFallStop;
                camToUse = cameraJump;
                break;
            case SequenceType.FallGround:
                _sequence = sequenceFallGround;
                camToUse = cameraJump;
                break;
            case SequenceType.FallEarly:
                _sequence = sequenceFallEarly;
                camToUse = cameraJump;
                break;
            case SequenceType.FallAfter:
                _sequence = sequenceFallAfter;
                camToUse = cameraJump;
                break;
            case SequenceType.FallWounded:
                _sequence = sequenceFallWounded;
                camToUse = cameraJump;
                break;
            case SequenceType.Secours:
                _sequence = sequenceSecours;
                camToUse = cameraSecours;

                if (gearSecourist == null)
                {
                    gearSecourist = new List<string>();
                    gearSecourist.Add("Gear_Boots_Secouriste");
                    gearSecourist.Add("Gear_Jacket_Secouriste");
                    gearSecourist.Add("Gear_Pants_Secouriste");
                    gearSecourist.Add("Gear_Head_0");
                    gearSecourist.Add("Gear_Dorsal_0");
                    gearSecourist.Add("Gear_Ski_0");
                    gearSecourist.Add("Gear_Barquette");
                }
                break;
            case SequenceType.Retablissement:
                _sequence = sequenceRetablissement;
                camToUse = cameraJump;
                break;
        }

        // If type matched no case, camToUse and _sequence keep their previous values. On the first
        // call both would be null.
        camToUse.gameObject.SetActive(true);

        // Set photo transforms
        for (int i = 0; i < _sequence.photos.Length; i++)
        {
            // The first sequence to reach a slot records that slot's transform. Every later init
            // puts the photo back there, which undoes TakePhoto moving photo 0.
            if (_photoTransforms[i] == null)
            {
                _photoTransforms[i] = new TransformData(_sequence.photos[i].transform);
            }
            else
            {
                _sequence.photos[i].transform.localPosition = _photoTransforms[i].localPosition;
                _sequence.photos[i].transform.localRotation = _photoTransforms[i].localRotation;
                _sequence.photos[i].transform.localScale = _photoTransforms[i].localScale;
            }
        }

        // Set background
        background.texture = _sequence.background;

        // Hide all photos
        for (int i = 0; i < _sequence.photos.Length; i++)
        {
            // Photos stay hidden during the animation. TakePhoto turns photo 0 back on.
            _sequence.photos[i].gameObject.SetActive(false);
        }

        // Show scene
        SetObjectsActive(_sequence, true);
    }

    /// <summary>
    /// Deactivation applies to every object. Activation only turns on objects whose
    /// FakePropSequence.iType equals Player.instance.iModuleType or is -1, so each object needs
    /// that component when activating, or GetComponent returns null and this throws.
    /// </summary>
    void SetObjectsActive(SequenceParams sequence, bool active)
    {
        for (int i = 0; i < sequence.objects.Length; i++)
        {
            if (active)
            {
                if (sequence.objects[i].transform.GetComponent<FakePropSequence>().iType == Player.instance.iModuleType || sequence.objects[i].transform.GetComponent<FakePropSequence>().iType == -1)
                {
                    sequence.objects[i].gameObject.SetActive(active);
                }
            }

            else
                sequence.objects[i].gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Fall sequence: optionally spawns the other rider from prefab, dresses the avatars and plays
    /// the three poses. Ends with one photo per fail message when the player is dead.
    /// </summary>
    public void StartSequenceFall(GameObject prefab, SequenceCallback callback = null, string _name = "")
    {
        // Photo capture for falls starts at fail message 0, replacing the -1 InitSequence set.
        iTypeSequence = 1;
        iIndexPhoto = 0;

        if (Player.instance.isInState(C.PLAYER_STATE_DEAD))
        {
            Persistant.UseFailTempMessage();
        }

        // Hide ride animation
        Player.instance.isInSequence = true;
        _callback = callback;
        Player.instance.camRide.gameObject.SetActive(false);
        // Both ride and module cameras are turned off so only the sequence camera renders.
        Player.instance.camModule.gameObject.SetActive(false);

        // Start camera anim depending on sequence
        camToUse = cameraJump;
        camToUse.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // Add model from prefab
        if (_sequence != null && _sequence.objects != null)
        {
            NGUITools.DestroyChildren(_sequence.objects[0]);
        }

        // An empty object is created so obj is never null; a prefab's copy takes its place.
        GameObject obj = new GameObject();
        if (prefab != null)
        {
            Destroy(obj);
            obj = (GameObject)Instantiate(prefab);
            // The spawned model is parented under the first scene object and keeps the prefab's
            // own scale.
            obj.transform.parent = _sequence.objects[0];
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = prefab.transform.localScale;
        }

        // Order dependant ! - depend half on animations ordering and half on names
        refPnjGear = null;

        // For a rider or NPC, the spawned model needs a BodyAnimation in its children, or body is
        // null. Its gear and gender are stored for the fail photo before anything is re-dressed.
        if (_name == "Rider" || _name == "Pinpin")
        {
            BodyAnimation body = obj.GetComponentInChildren<BodyAnimation>();
            refPnjGear = body.gearsEquipped;
            isPnjMale = body.isMale;

            // Fall and FallWounded keep each side in its own gear. FallStop and FallGround swap
            // outfits: the avatars wear the spawned model's gear, and the model wears the
            // player's. Any other type only stores refPnjGear and isPnjMale and dresses nobody.
            switch (_sequence.type)
            {
                case SequenceType.Fall:
                    InitPantin(avatar1, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
                    InitPantin(avatar2, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
                    InitPantin(avatar3, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
                    InitPantin(body, body.gearsEquipped, false, body.isMale);

                    // Tries the standing accident clip, then its snow variant, then the ground
                    // clip. If none exist, the model keeps whatever it was playing.
                    if (body.hasAnim("Accident_Debout"))
                    {
                        body.PlayAnim("Accident_Debout", false);
                    }

                    else if (body.hasAnim("Accident_Debout_Snow"))
                    {
                        body.PlayAnim("Accident_Debout_Snow", false);
                    }

                    else if (body.hasAnim("Accident_Sol"))
                    {
                        body.PlayAnim("Accident_Sol", false);
                    }
                    break;

                case SequenceType.FallStop:
                    // The avatars are set up from body.gearsEquipped before body itself is
                    // re-dressed with the player's gear.
                    InitPantin(avatar1, body.gearsEquipped, false, body.isMale);
                    InitPantin(avatar2, body.gearsEquipped, false, body.isMale);
                    InitPantin(avatar3, body.gearsEquipped, false, body.isMale);
                    InitPantin(body, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);

                    if (body.hasAnim("Accident_Debout"))
                    {
                        body.PlayAnim("Accident_Debout", false);
                    }

                    else if (body.hasAnim("Accident_Debout_Snow"))
                    {
                        body.PlayAnim("Accident_Debout_Snow", false);
                    }
                    break;

                case SequenceType.FallGround:
                    InitPantin(avatar1, body.gearsEquipped, false, body.isMale);
                    InitPantin(avatar2, body.gearsEquipped, false, body.isMale);
                    InitPantin(avatar3, body.gearsEquipped, false, body.isMale);
                    InitPantin(body, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);

                    if (body.hasAnim("Accident_Sol"))
                    {
                        body.PlayAnim("Accident_Sol", false);
                    }

                    else if (body.hasAnim("Accident_Sol_Snow"))
                    {
                        body.PlayAnim("Accident_Sol_Snow", false);
                    }
                    break;

                case SequenceType.FallWounded:
                    InitPantin(avatar1, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
                    InitPantin(avatar2, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
                    InitPantin(avatar3, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
                    InitPantin(body, body.gearsEquipped, false, body.isMale);

                    if (body.hasAnim("Accident_Sol"))
                    {
                        body.PlayAnim("Accident_Sol", false);
                    }

                    else if (body.hasAnim("Accident_Sol_Snow"))
                    {
                        body.PlayAnim("Accident_Sol_Snow", false);
                    }
                    break;
            }
        }

        else
        {
            // Without a named rider, refPnjGear stays null and only the player's outfit is used,
            // which later gives a single-person fail photo.
            InitPantin(avatar1, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
            InitPantin(avatar2, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
            InitPantin(avatar3, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
        }

        // Prepare frames
        float delay1 = 1F;
        // Timeline: avatar1 at 0 s, avatar2 at 1 s, avatar3 at 2 s, flash fade-in from 3.0 s, so
        // the screen is covered when EndSequence runs at 3.25 s.
        float delay2 = delay1 + 1F;
        float delay3 = delay2 + 1.25F;

        camToUse.GetComponent<Animation>().Play();
        // InitPantin activated the avatars to dress them. They are hidden again so ShowAvatar can
        // reveal each one at its mark.
        avatar1.gameObject.SetActive(false);
        avatar2.gameObject.SetActive(false);
        avatar3.gameObject.SetActive(false);

        ShowAvatar(avatar1, _sequence.animations[0].name);
        // Each earlier pose is dimmed, not hidden, when the next appears.
        DOVirtual.DelayedCall(delay1, delegate { DisableAvatar(avatar1); });
        DOVirtual.DelayedCall(delay1, delegate { ShowAvatar(avatar2, _sequence.animations[1].name); });
        DOVirtual.DelayedCall(delay2, delegate { DisableAvatar(avatar2); });
        DOVirtual.DelayedCall(delay2, delegate { ShowAvatar(avatar3, _sequence.animations[2].name); });
        DOVirtual.DelayedCall(delay3 - 0.25F, delegate { PanelFlash.Get.FadeIn(0.25F); });
        DOVirtual.DelayedCall(delay3, delegate { EndSequence(); });

        // Switches to event music. EndSequence fades back to game music.
        AudioManager.instance.crossFadeMusic(C.MUSIC_EVENT, C.MUSICVOLUME, 1F);
    }

    /// <summary>
    /// Trick sequence. It relies on _sequence and camToUse from InitSequence and dresses all three
    /// avatars in the player's gear.
    /// </summary>
    public void StartSequenceTrick(int nbCombo, SequenceCallback callback = null)
    {
        iTypeSequence = 0;
        Player.instance.isInSequence = true;
        _callback = callback;
        Player.instance.camRide.gameObject.SetActive(false);
        Player.instance.camModule.gameObject.SetActive(false);
        gameObject.SetActive(true);

        InitPantin(avatar1, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
        InitPantin(avatar2, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);
        InitPantin(avatar3, GameData.data.gearEquipped, false, GameData.data.avatar == C.AVATAR_BOY);

        float delay1 = 1F;
        float delay2 = delay1 + 1F;
        float delay3 = delay2 + 1.25F;

        camToUse.GetComponent<Animation>().Play();
        avatar1.gameObject.SetActive(false);
        avatar2.gameObject.SetActive(false);
        avatar3.gameObject.SetActive(false);

        ShowAvatar(avatar1, _sequence.animations[0].name);
        DOVirtual.DelayedCall(delay1, delegate { DisableAvatar(avatar1); });
        // Only the middle pose passes isGrab, so grab placement and the Update spin apply to
        // avatar2 alone.
        DOVirtual.DelayedCall(delay1, delegate { ShowAvatar(avatar2, _sequence.animations[1].name, true); });
        DOVirtual.DelayedCall(delay2, delegate { DisableAvatar(avatar2); });
        DOVirtual.DelayedCall(delay2, delegate { ShowAvatar(avatar3, _sequence.animations[2].name); });
        DOVirtual.DelayedCall(delay3 - 0.25F, delegate { PanelFlash.Get.FadeIn(0.25F); });
        DOVirtual.DelayedCall(delay3, delegate { EndSequence(); });

        // A non-zero combo count shows the combo panel, passing 2.75 (delay3 - 0.5) to ShowCombo.
        if (nbCombo != 0)
        {
            PanelTrickSequence.Get.Show();
            PanelTrickSequence.Get.ShowCombo(nbCombo, delay3 - 0.5F);
        }

        AudioManager.instance.crossFadeMusic(C.MUSIC_EVENT, C.MUSICVOLUME, 1F);
    }

    /// <summary>
    /// Rescue sequence. The avatars wear the rescuer outfit built by InitSequence for Secours, and
    /// the spawned casualty keeps its own gear.
    /// </summary>
    public void StartSequenceSecours(GameObject prefab, SequenceCallback callback = null)
    {
        iTypeSequence = 2;

        // Hide ride animation
        Player.instance.isInSequence = true;
        _callback = callback;
        // Here only the ride camera is turned off. The module camera is left as it is.
        Player.instance.camRide.gameObject.SetActive(false);

        // Start camera anim depending on sequence
        camToUse = cameraSecours;
        camToUse.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // Add model from prefab
        if (_sequence != null && _sequence.objects != null)
        {
            NGUITools.DestroyChildren(_sequence.objects[0]);
        }

        GameObject obj = new GameObject();
        if (prefab != null)
        {
            Destroy(obj);
            obj = (GameObject)Instantiate(prefab);
            obj.transform.parent = _sequence.objects[0];
            obj.transform.localPosition = Vector3.zero;
            // The casualty is always spawned at a fixed scale of 1.7, not the prefab's scale.
            obj.transform.localScale = new Vector3(1.7F, 1.7F, 1.7F);
        }

        // Needs a prefab containing a BodyAnimation. With no prefab, the empty placeholder has
        // none and body is null.
        BodyAnimation body = obj.GetComponentInChildren<BodyAnimation>();

        // Load gear
        InitPantin(avatar1, gearSecourist, true, GameData.data.avatar == C.AVATAR_BOY);
        InitPantin(avatar2, gearSecourist, true, GameData.data.avatar == C.AVATAR_BOY);
        InitPantin(avatar3, gearSecourist, true, GameData.data.avatar == C.AVATAR_BOY);
        InitPantin(body, body.gearsEquipped, false, body.isMale);

        // The casualty clip is picked by the model's isSnow flag. If the matching clip is missing,
        // no clip is played.
        if (body.hasAnim("Secours_Cadavre") && !body.isSnow)
        {
            body.PlayAnim("Secours_Cadavre", false);
        }

        else if (body.hasAnim("Secours_Cadavre_Snow") && body.isSnow)
        {
            body.PlayAnim("Secours_Cadavre_Snow", false);
        }

        body.SetHandStuff(false);

        // Prepare frames
        float delay1 = 1F;
        float delay2 = delay1 + 1F;
        float delay3 = delay2 + 1.25F;

        camToUse.GetComponent<Animation>().Play();
        avatar1.gameObject.SetActive(false);
        avatar2.gameObject.SetActive(false);
        avatar3.gameObject.SetActive(false);

        ShowAvatar(avatar1, _sequence.animations[0].name);
        DOVirtual.DelayedCall(delay1, delegate { DisableAvatar(avatar1); });
        DOVirtual.DelayedCall(delay1, delegate { ShowAvatar(avatar2, _sequence.animations[1].name); });
        DOVirtual.DelayedCall(delay2, delegate { DisableAvatar(avatar2); });
        // The casualty is dimmed together with avatar2 when the last pose appears.
        DOVirtual.DelayedCall(delay2, delegate { DisableAvatar(body); });
        DOVirtual.DelayedCall(delay2, delegate { ShowAvatar(avatar3, _sequence.animations[2].name); });
        DOVirtual.DelayedCall(delay3 - 0.25F, delegate { PanelFlash.Get.FadeIn(0.25F); });
        DOVirtual.DelayedCall(delay3, delegate { EndSequence(); });

        AudioManager.instance.crossFadeMusic(C.MUSIC_EVENT, C.MUSICVOLUME, 1F);
    }

    /// <summary>
    /// Activates the avatar, dresses it with the given gear list and gender, and sets whether hand
    /// items are shown.
    /// </summary>
    private void InitPantin(BodyAnimation avatar, List<string> gears, bool _handStuff, bool _male)
    {
        avatar.gameObject.SetActive(true);

        avatar.InitPhotoPnjGear(gears, _male);
        avatar.SetHandStuff(_handStuff);
    }

    /// <summary>
    /// Each reveal fires a 0.25 flash and a camera shutter sound, then plays the clip once.
    /// </summary>
    private void ShowAvatar(BodyAnimation avatar, string anim, bool isGrab = false)
    {
        PanelFlash.Get.Flash(0.25F);
        AudioManager.instance.playSound(C.AUDIO_CAMERA, 1F);

        avatar.gameObject.SetActive(true);
        avatar.PlayAnim(anim, false);

        if (isGrab)
        {
            // Fixed scale, position and angles for each grab rotation kind. Update then spins
            // avatar2 from these starting angles.
            switch (iGrabRotation)
            {
                case 0:
                    avatar.transform.localScale = new Vector3(0.725f, 0.725f, 0.725f);
                    avatar.transform.localPosition = new Vector3(-20.72f, -6.1f, -179.89f);
                    avatar.transform.localEulerAngles = new Vector3(45f, 90f, 0f);
                    break;

                case 1:
                    avatar.transform.localScale = new Vector3(0.725f, 0.725f, 0.725f);
                    avatar.transform.localPosition = new Vector3(-20.56f, -5.5f, -179.89f);
                    avatar.transform.localEulerAngles = new Vector3(-150f, 90f, 0f);
                    break;
                case 2:
                    avatar.transform.localScale = new Vector3(0.725f, 0.725f, 0.725f);
                    avatar.transform.localPosition = new Vector3(-20.71f, -6.42f, -179.89f);
                    avatar.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                    break;

                case 3:
                    avatar.transform.localScale = new Vector3(0.725f, 0.725f, 0.725f);
                    avatar.transform.localPosition = new Vector3(-20.71f, -6.42f, -179.89f);
                    avatar.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
                    break;
            }
        }
    }

    /// <summary>
    /// Restores the ride state and music, then either captures photos or closes right away.
    /// </summary>
    public void EndSequence()
    {
        Player.instance.isInSequence = false;
        AudioManager.instance.crossFadeMusic(C.MUSIC_GAME, C.MUSICVOLUME, 1F);

        isMaterialReset = false;

        // Because && binds tighter than ||, this reads (dead player and fall) or (trick with a
        // photo index). For example, a fall while the player is alive, any rescue, or a slide
        // trick at index -1 skips the photo.
        if (Player.instance.iState == C.PLAYER_STATE_DEAD && iTypeSequence == 1 || iTypeSequence == 0 && iIndexPhoto != -1)
            TakePhoto();

        else
        {
            Player.instance.camRide.gameObject.SetActive(true);
            gameObject.SetActive(false);

            // Rescue sequences still hide photo 0, so _sequence must have at least one photo here.
            if (_sequence.photos[0] != null)
            {
                _sequence.photos[0].gameObject.SetActive(false);
            }

            PanelTrickSequence.Get.Hide();

            if (_callback != null)
            {
                _callback();
            }

            else
            {
                PanelFlash.Get.FadeOut(0.25F);
            }
        }
    }

    /// <summary>
    /// Freezes the scene for a capture: it hides the props, stops the camera animation and shows
    /// photo 0. Then it prepares either the fail photo or the trick pose and schedules TakePhoto2.
    /// </summary>
    private void TakePhoto()
    {
        SetObjectsActive(_sequence, false);
        camToUse.GetComponent<Animation>().Stop();

        _sequence.photos[0].gameObject.SetActive(true);
        if (iTypeSequence == 1)
        {
            avatar1.gameObject.SetActive(false);
            avatar2.gameObject.SetActive(false);
            avatar3.gameObject.SetActive(false);

            if (refPnjGear != null)
            {
                // The fail photo is set up from the current fail message, the player's gear and,
                // when a rider was spawned, that rider's gear and gender.
                _sequence.photos[0].GetComponent<PhotoFail>().Init(Persistant.arrFailMessage[iIndexPhoto], GameData.data.gearEquipped, refPnjGear, isPnjMale);
            }

            else
            {
                _sequence.photos[0].GetComponent<PhotoFail>().Init(Persistant.arrFailMessage[iIndexPhoto], GameData.data.gearEquipped, null, true);
            }
        }

        else
        {
            avatar1.gameObject.SetActive(false);
            avatar2.gameObject.SetActive(true);
            avatar3.gameObject.SetActive(false);

            // For tricks only the middle pose is shown, frozen and moved back to its base
            // transform, which undoes the grab placement and spin.
            avatar2.FreezeAnimTime();

            avatar2.transform.localPosition = new Vector3(-21.8F, -7.58F, -179.89F);
            avatar2.transform.localEulerAngles = new Vector3(0.7164001f, 118.4095f, -7.71228f);
            avatar2.transform.localScale = new Vector3(0.5855825f, 0.5855825f, 0.5855825f);

            tempCamVec3 = _sequence.photos[0].transform.position;

            // Photo 0 is re-centred on the bounds centre of the first renderer found under
            // avatar2's animation entry 2.
            tempCamVec3.x = avatar2._animations[2].transform.GetComponentInChildren<Renderer>().bounds.center.x;
            tempCamVec3.y = avatar2._animations[2].transform.GetComponentInChildren<Renderer>().bounds.center.y;
            tempCamVec3.z = avatar2._animations[2].transform.GetComponentInChildren<Renderer>().bounds.center.z;

            _sequence.photos[0].transform.position = tempCamVec3;

            if (!isMaterialReset)
            {
                // avatar2 was dimmed at the 2 s mark, so its colours are raised back once before
                // capture.
                ResetMaterials(avatar2);
                isMaterialReset = true;
            }
        }

        // Waits 0.25 s of scaled time so the prepared frame is rendered before capture.
        Invoke("TakePhoto2", 0.25F);
    }

    /// <summary>
    /// Captures photo 0 and stores it. For falls it repeats through TakePhoto until every fail
    /// message has its own photo.
    /// </summary>
    private void TakePhoto2()
    {
        if (iTypeSequence == 1)
        {
            Texture2D tex = _sequence.photos[0].Take();
            PhotoManager.AddPhotoFail(tex, Persistant.arrFailMessage[iIndexPhoto]);

            // With three fail messages, for example, photos are taken for indices 0, 1 and 2, each
            // 0.25 s apart, and the sequence closes after the third.
            iIndexPhoto++;
            if (iIndexPhoto >= Persistant.arrFailMessage.Count)
            {
                gameObject.SetActive(false);
                _sequence.photos[0].gameObject.SetActive(false);
                PanelTrickSequence.Get.Hide();

                if (_callback != null)
                {
                    _callback();
                }

                else
                {
                    PanelFlash.Get.FadeOut(0.25F);
                }
            }

            else
            {
                TakePhoto();
            }
        }

        else
        {
            // Trick photos are stored by the trick index, and the same index is marked as done.
            Texture2D tex = _sequence.photos[0].Take();
            PhotoManager.AddPhotoTrick(tex, iIndexPhoto);
            Persistant.AddTrickDone(iIndexPhoto);

            gameObject.SetActive(false);
            _sequence.photos[0].gameObject.SetActive(false);
            PanelTrickSequence.Get.Hide();

            if (_callback != null)
            {
                _callback();
            }

            else
            {
                PanelFlash.Get.FadeOut(0.25F);
            }
        }
    }

    /// <summary>
    /// Darkens every material on the avatar by 100/255 per channel, using new material copies. A
    /// channel at 0.8 becomes about 0.408. The three-argument Color sets alpha to 1.
    /// </summary>
    public void DisableAvatar(BodyAnimation avatar)
    {
        Renderer[] renderers = avatar.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            Material[] mats = new Material[r.materials.Length];

            for (int i = 0; i < r.materials.Length; i++)
            {
                Material refMat = r.materials[i];
                Material mat = new Material(refMat);

                float valueTint = 100F / 255F;

                float refR = refMat.color.r - valueTint;
                float refG = refMat.color.g - valueTint;
                float refB = refMat.color.b - valueTint;

                mat.color = new Color(refR, refG, refB);
                mats[i] = mat;
            }

            r.materials = mats;
        }
    }

    /// <summary>
    /// Reverses DisableAvatar by adding the same 100/255 to each channel, again on new material
    /// copies with alpha set to 1.
    /// </summary>
    public void ResetMaterials(BodyAnimation avatar)
    {
        Renderer[] renderers = avatar.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            Material[] mats = new Material[r.materials.Length];

            for (int i = 0; i < r.materials.Length; i++)
            {
                Material refMat = r.materials[i];
                Material mat = new Material(refMat);

                float valueTint = 100F / 255F;

                float refR = refMat.color.r + valueTint;
                float refG = refMat.color.g + valueTint;
                float refB = refMat.color.b + valueTint;

                mat.color = new Color(refR, refG, refB);
                mats[i] = mat;
            }

            r.materials = mats;
        }
    }
}
