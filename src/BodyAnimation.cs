/*
 * Builds an avatar from gear prefabs and plays all of their Animation components as one body. Each
 * item is instantiated as a child, tagged with a BodyPart slot, and given an Animation that holds
 * every clip in animationClips. These components are collected in _animations, and the playback
 * methods loop over that list so the parts stay in step. Queries read only _animations[0], so the
 * first part stands for the whole body.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyAnimation : MonoBehaviour {
	public Transform myTransform;

	public bool isFinished = false;
	public string currentAnim = string.Empty;
	public AnimationClip[] animationClips;
    public List<Animation> _animations = null;
    private AnimationState _animState = null;
	public bool isMale = false;
    public List<string> gearsEquipped;

	public bool isSnow;

	public int tmpInt = 0;
	public float tmpFloat = 0;
	public Vector3 vec3Scale;

	public void Awake() {
		myTransform = transform;
	}

	public void Start () {
	}

    // ------ GEAR ------ //

    public void InitGear(List<string> gears) {
        // Clearing first keeps _animations from holding components of objects that are about to be
        // destroyed.
        RemoveAllGear();

        for (int i = 0; i < gears.Count; i++) {
            string gear = gears[i];
            GearData gearData = GearManager.GetGearData(gear);
            // Passing true picks boy or girl prefabs from the saved avatar setting rather than
            // from isMale.
            EquipGear(gearData, true);
        }
        // A copy is stored, so later changes to the caller's list do not alter gearsEquipped.
        gearsEquipped = new List<string>(gears);
    }
    public void InitPhotoPnjGear(List<string> gears, bool _male)
	{
        RemoveAllGear();
		// A null list leaves the avatar bare after the removal above.
		if (gears == null)
			return;
		isMale = _male;
        for (int i = 0; i < gears.Count; i++)
        {
            string gear = gears[i];
            GearData gearData = GearManager.GetGearData(gear);
            EquipGear(gearData, false);
        }
        gearsEquipped = new List<string>(gears);
    }

    public void InitTempGear(int _type)
	{
		isMale = RandomGenerator.getRandomRange(0, 2) == 0;
		List<string> gears = new List<string>();
		gears.Add("Gear_Dorsal_0");
        gears.Add("Gear_Head_" + RandomGenerator.getRandomRange(0, 7));
		// Rerolls until the jacket differs from entry 1 of the player's gearEquipped, so a
		// generated character never wears the player's jacket; pants are checked the same way
		// against entry 2.
		do
		{
			tmpInt = RandomGenerator.getRandomRange(0, 4);
		}
		while (GameData.data.gearEquipped[1] == "Gear_Jacket_"+ tmpInt);
        gears.Add("Gear_Jacket_" + tmpInt);
		do
		{
			tmpInt = RandomGenerator.getRandomRange(0, 4);
		}
		while (GameData.data.gearEquipped[2] == "Gear_Pants_" + tmpInt);
		gears.Add("Gear_Pants_" + tmpInt);
        gears.Add("Gear_Boots_" + RandomGenerator.getRandomRange(0, 4));

		// Type 0 gets skis and poles; any other value gets the Snow items.
		if (_type == 0)
		{
			gears.Add("Gear_Ski_" + RandomGenerator.getRandomRange(0, 4));
			gears.Add("Gear_SkiPole_" + RandomGenerator.getRandomRange(0, 4));
			gears.Add("Gear_Ski_Main");
		}
		else
		{
			gears.Add("Gear_Snow");
			gears.Add("Gear_Snow_Main");
		}
        RemoveAllGear();

        for (int i = 0; i < gears.Count; i++) {
            string gear = gears[i];
            GearData gearData = GearManager.GetGearData(gear);
            EquipGear(gearData, false);
        }
		gearsEquipped = new List<string>(gears);
	}

    // ------ CHANGE ANIM ------ //

    public void ChangeAnim(string anim, float _fade = 0f, bool _flip = false, bool _force = false) {
        // A clip that is already playing is left alone unless _force is set; AnimIsPlaying counts
        // a looping clip as playing at all times.
        if (AnimIsPlaying(anim) && !_force)
            return;

        _animState = null;

		vec3Scale = myTransform.localScale;
		// The x scale is set to exactly -1 or 1 to mirror the body, and any other x scale is
		// discarded.
		vec3Scale.x = (_flip?-1:1);
		myTransform.localScale = vec3Scale;

        for(int i =0; i < _animations.Count; i++)
        {
            if(_animations[i].gameObject.activeSelf)
            {
                // A new clip cross-fades in. Restarting the same clip uses CrossFadeQueued with
                // PlayNow, which plays a fresh copy of the state, and that copy is kept in
                // _animState for CurrentAnimIsPlaying. With several active parts, the last part's
                // copy is the one kept.
                if (currentAnim != anim)
                    _animations[i].CrossFade(anim, _fade);
                else
                    _animState = _animations[i].CrossFadeQueued(anim, 0.5f, QueueMode.PlayNow);
            }
        }

        currentAnim = anim;
    }
    public void QueueAnim(string anim)
    {
        for (int i = 0; i < _animations.Count; i++)
        {
            if (_animations[i].gameObject.activeSelf)
                _animations[i].PlayQueued(anim, QueueMode.CompleteOthers);
        }
    }
    public void ChangeAnimCusto(string anim, float _fade = 0f, bool _force = false)
	{
		if (AnimIsPlaying(anim) && !_force)
			return;

		currentAnim = anim;

		for (int i = 0; i < _animations.Count; i++)
		{
			if (_animations[i].gameObject.activeSelf)
				_animations[i].CrossFade(anim,_fade);
		}
	}
	public void PlayAnim(string anim, bool _flip = false)
	{
		vec3Scale = myTransform.localScale;
		vec3Scale.x = (_flip ? -1 : 1);
		myTransform.localScale = vec3Scale;

		currentAnim = anim;

		// Plays on every part in the list, inactive ones included, with no fade.
		for (int i = 0; i < _animations.Count; i++) 
			_animations[i].Play(anim);
	}
	public void PlayAnimWithRandomTime(string anim)
	{
		currentAnim = anim;
		// One random start time, taken from the first part's clip length, is applied to all parts,
		// so they stay aligned while the start point varies.
		tmpFloat = RandomGenerator.getRandomRange(0f, _animations[0][currentAnim].length);

		for (int i = 0; i < _animations.Count; i++)
		{
			_animations[i][currentAnim].time = tmpFloat;
			_animations[i].Play(anim);
		}
	}

	// ------- ANIM PLAYING ------ //

	public bool hasAnim(string _currentAnim)
	{
		if (_animations == null)
			Debug.LogError("Erreur : l'avatar n'a pas été initialisé avec InitGear() !");

		// This checks the stored currentAnim, not the argument, so before any clip has been set
		// every name gives false.
		if (currentAnim == string.Empty)
			return false;

		if (_animations.Count == 0)
			Debug.LogError("Erreur : _animations est vide !");

		return _animations[0][_currentAnim] != null;
	}

    public bool AnimIsPlaying(string _currentAnim) {
        if(_animations==null)
            Debug.LogError("Erreur : l'avatar n'a pas été initialisé avec InitGear() !");
        
        if (currentAnim == string.Empty)
            return false;
        
        if(_animations.Count==0)
            Debug.LogError("Erreur : _animations est vide !");
        
        // Only the first part is queried. A looping clip counts as playing, and a one-shot clip
        // counts until normalizedTime reaches 1. Example: a 2 s clip at 1.5 s has normalizedTime
        // 0.75, so the result is true.
        if(_animations[0].IsPlaying(_currentAnim)){
            if(_animations[0][_currentAnim].wrapMode == WrapMode.Loop)
                return true;
            if(_animations[0][_currentAnim].normalizedTime < 1)
                return true;
        }
        return false;
    }
    public bool CurrentAnimIsPlaying() {
        
        if(_animations==null)
            Debug.LogError("Erreur : l'avatar n'a pas été initialisé avec InitGear() !");
        
        if (currentAnim == string.Empty)
            return false;
        
        if(_animations.Count==0)
            Debug.LogError("Erreur : _animations est vide !");
        
        if(_animations[0].IsPlaying(currentAnim)){
            // The copy saved by ChangeAnim for a same-clip restart is used when present; otherwise
            // the named state is read.
            if(_animState!= null) {
                if(_animState.wrapMode == WrapMode.Loop)
                    return true;
                if(_animState.normalizedTime < 1)
                    return true;
            }else {
                if(_animations[0][currentAnim].wrapMode == WrapMode.Loop)
                    return true;
                if(_animations[0][currentAnim].normalizedTime < 1)
                    return true;
            }
        }
        return false;
    }

    // ------ REMOVE GEAR ------ //

    public void RemoveAllGear() {

        // Destroy takes effect at the end of the frame, so the children briefly remain; clearing
        // the list now keeps the playback loops away from them.
        _animations.Clear();
        foreach (Transform child in transform) {
            GameObject.Destroy(child.gameObject);
        }
    }
    public void RemoveGear(GearSlot slot) {

        // Every part in the slot is removed together with its Animation entry, so later playback
        // loops skip it.
        BodyPart[] attachments = transform.GetComponentsInChildren<BodyPart>();
        foreach (BodyPart bodyPart in attachments) {
            if (bodyPart.slot == slot) {
                _animations.Remove(bodyPart.GetComponent<Animation>());
                GameObject.Destroy(bodyPart.gameObject);
            }
        }
    }

    // ------ EQUIP GEAR ------ //

    public void EquipGear(GearData data, bool isPlayer) {

        // Boy prefabs are the default; the player uses the saved avatar choice, and other
        // characters use isMale.
        GameObject[] attachments = data.attachmentsBoy;

        if (isPlayer) {

            attachments =
                GameData.data.avatar == C.AVATAR_BOY ?
                    data.attachmentsBoy : data.attachmentsGirl;
               
        } else {

            attachments =
                isMale ?
                    data.attachmentsBoy : data.attachmentsGirl;
        }
                

        for (int i = 0; i < attachments.Length; i++) {

            GameObject gearObject = (GameObject)GameObject.Instantiate(attachments[i]);

            gearObject.transform.parent = transform;

            // The copy is placed at the body's origin with no rotation and unit scale.
            gearObject.transform.localPosition = Vector3.zero;
            gearObject.transform.localRotation = Quaternion.identity;
            gearObject.transform.localScale = Vector3.one;

            BodyPart part = gearObject.AddComponent<BodyPart>();
            part.slot = data.slot;
            // Parts take this object's layer, except ski parts, which go to layer 14; inactive
            // children are included.
            if(data.slot != GearSlot.Ski)
            {
                foreach (Transform child in gearObject.GetComponentsInChildren<Transform>(true))
                {
                    child.gameObject.layer = gameObject.layer;
                }
            }
            else
            {
                foreach (Transform child in gearObject.GetComponentsInChildren<Transform>(true))
                {
                    child.gameObject.layer = 14;
                }
            }

            Animation anim= gearObject.gameObject.AddComponent<Animation>();
            _animations.Add(anim);
            // Every part gets every clip under the clip's own name, so one name plays on all
            // parts.
            for(int j=0; j < animationClips.Length; j++)
            {
                anim.AddClip(animationClips[j], animationClips[j].name);
            }
        }
    }

    // ------ SKI ANIM ------ //

    public void ResyncAnimations()
    {
        // The first playing part sets the reference time; if no part is playing, the stopped parts
        // start from 0.
        float time = 0;
        for (int j = 0; j < _animations.Count; j++)
        {
            if (_animations[j].isPlaying)
            {
                time = (_animations[j])[currentAnim].time;
                break;
            }
        }
        for (int i = 0; i < _animations.Count; i++)
        {
            
            if (!_animations[i].isPlaying)
            {
                _animations[i][currentAnim].time = time;
                _animations[i].Play(currentAnim);
            }
        }
    }

    // ------ FREEZE ------ //
	public void FreezeAnimTime()
	{
		for (int i = 0; i < _animations.Count; i++)
		{
				// Time 0 and speed 0 hold every part on the first frame of currentAnim;
				// UnFreezeAnim sets the speed back to 1.
				_animations[i][currentAnim].time = 0;
				_animations[i][currentAnim].speed = 0;
				_animations[i].Play(currentAnim);
		}
	}
    public AnimationClip GetAnimClip(string name)
    {
        for (int i = 0; i < animationClips.Length; i++)
        {
            if (animationClips[i].name == name)
            {
                return animationClips[i];
            }
        }
        return null;
    }

	public void FreezeAnim(){
		for(int i = 0; i < _animations.Count; i++)
		{
			// Only parts that are playing are paused, and each keeps its current frame.
			if(_animations[i].isPlaying)
				_animations[i][currentAnim].speed = 0;
		}
	}
	public void UnFreezeAnim(){
		for(int i = 0; i < _animations.Count; i++)
		{
			if (_animations[i].isPlaying)
				_animations[i][currentAnim].speed = 1;
		}
	}

    // ------ SETTERS ------ //

    public void SetHandStuff(bool _enabled) {

        BodyPart[] parts = transform.GetComponentsInChildren<BodyPart>();
        foreach (BodyPart part in parts) {
            // Enabling hand items hides skis and poles, and disabling does the reverse; other
            // slots are left as they are.
            if (part.slot == GearSlot.HandStuff) {
                part.gameObject.SetActive(_enabled);
            }
            if (part.slot == GearSlot.Ski || part.slot==GearSlot.SkiPole) {
                part.gameObject.SetActive(!_enabled);
            }
        }
    }
}
