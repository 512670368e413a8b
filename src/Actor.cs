/*
 * Loads a pooled model from an asset bundle, parents it under this object and drives its legacy
 * Animation component. LoadAsync fills the model, animation, renderer, material and
 * animation-table fields that every other member reads. Before that, the playback and flash
 * methods that check the model do nothing. Play crossfades to a clip at once, while PlayQueued
 * stores clip names that Update starts as the current clip nears its end. Pause and Speed share
 * one rule: a clip's speed is 0 while paused and otherwise speed, negated for reversed playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Actor.
/// </summary>
public class Actor : MonoBehaviour 
{
	#region Constants

	/// <summary>
	/// Animation type.
	/// </summary>
	public enum AnimationType
	{
		None,
		BattleIdle,
		Walk,		// 마을에서 걷는 특별한 걸음걸이를 가진 케릭터
		Run,		// 디폴트 이동 모션
		Damage,
		Dead,
        Key_Motion,
        Union_Key,
        Union_Idle,
	    Union_Emo01
	}

	#endregion
		
	#region Fields

    /// <summary>
    /// pause and speed together set each clip's speed: 0 while paused, otherwise speed.
    /// </summary>
    bool pause = false;
    /// <summary>
    /// Only the AnimationType overload of PlayInternal writes this, so Play(string) and queued
    /// playback leave it unchanged.
    /// </summary>
    AnimationType current;

    /// <summary>
    /// The model fields stay null until LoadAsync has finished, and Release nulls modelObject
    /// again.
    /// </summary>
    GameObject modelObject;
    Animation modelAnimation;
    Renderer[] modelRenderers;
    Material[] modelMaterials;

    /// <summary>
    /// Row of clip names that AnimationTypeToString reads; LoadAsync assigns it.
    /// </summary>
    animationRow animationTable;
    
    /// <summary>
    /// Stored even before a model exists so that LoadAsync can apply it to the renderers once
    /// loaded.
    /// </summary>
    bool visible = true;
    /// <summary>
    /// Seconds counted by Update while the queue is non-empty; PlayInternal resets it, so a
    /// crossfade just begun is not cut short by the next queued clip.
    /// </summary>
    float queueMargin;
    float speed = 1f;
    /// <summary>
    /// Clip names, started first in first out by Update.
    /// </summary>
    Queue<string> queuedAnimations = new Queue<string>();

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether this instance is visible.
    /// </summary>
    /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            if (visible == value)
                return;
            
            visible = value;
            
            // Before loading only the flag is stored; LoadAsync applies it later.
            if (null != modelRenderers)
            {
            	foreach (var renderer in modelRenderers)
                	renderer.enabled = value;
            }
        }
    }

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="Actor"/> is pause.
	/// </summary>
	/// <value><c>true</c> if pause; otherwise, <c>false</c>.</value>
	public bool Pause
	{
		get { return pause; }
		set
		{
			if(pause == value)
				return;

			pause = value;
			if(modelAnimation != null)
			{
			    // Every AnimationState of the component is updated, not just the playing one.
			    foreach (AnimationState state in modelAnimation)
				    state.speed = pause ? 0f : speed;
			}
		}
	}
    
    /// <summary>
    /// Gets or sets the animation speed.
    /// </summary>
    /// <value>The speed.</value>
	public float Speed
	{
		get { return speed; }
		set
		{
			if(speed == value)
				return;

			speed = value;
			if(modelAnimation != null)
			{
			    foreach (AnimationState state in modelAnimation)
				    state.speed = pause ? 0f : speed;
			}
		}
	}

    /// <summary>
    /// Gets the current animation.
    /// </summary>
    /// <value>The current animation.</value>
    public AnimationType Current
    {
        get { return current; }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="Actor"/> is playing.
    /// </summary>
    /// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
    public bool IsPlaying 
    {
        // False before the model is loaded.
        get { return modelAnimation != null && modelAnimation.isPlaying; }
    }

    #endregion
	#region Loading

    /// <summary>
    /// Coroutine: npc_id 0 picks texture variations by rscRow.id, any other value picks enemy
    /// variations by npc_id; outline_width is written to every material's _Outline.
    /// </summary>
    public IEnumerator LoadAsync(master_unit_rscRow rscRow, int npc_id = 0, float outline_width = 0.002f)
	{
		System.Action<GameObject> onAssetBundleLoad = delegate(GameObject obj)
		{
			modelObject = obj;
		};
		
		yield return MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync(rscRow.resource, onAssetBundleLoad);
        // Unity's overloaded == makes null == this true once this component is destroyed during
        // the wait; loading also stops if no object came back.
        if (null == this || null == modelObject)
	    	yield break;
        
		// Places the model at this object's origin, unrotated and at unit scale.
		modelObject.transform.parent = transform;
		modelObject.transform.localPosition = Vector3.zero;
        modelObject.transform.localRotation = Quaternion.identity;
		modelObject.transform.localScale = Vector3.one;
        // Gives the new child objects this object's layer.
        gameObject.SetLayerRecursively(gameObject.layer);
        
        modelAnimation = modelObject.GetComponent<Animation>();
        // The setter returns early when speed is already 1, so states are touched only if speed
        // differed.
        Speed = 1f;
        
        GlobalUtils.SetCustomShader(modelObject);
        GlobalUtils.ActiveSkinnedMesh(modelObject.GetComponentsInChildren<SkinnedMeshRenderer>(), true);
        GlobalUtils.ActiveMesh(modelObject.GetComponentsInChildren<MeshRenderer>(), true);
        
        List<Material> materialList = new List<Material>();
        
        modelRenderers = modelObject.GetComponentsInChildren<Renderer>();
        // Applies a Visible value set before loading.
        if (!visible)
        {
            foreach (var renderer in modelRenderers)
                renderer.enabled = false;
        }
        
		foreach (Renderer renderer in modelRenderers)
		{
			// renderer.materials yields per-renderer instances, whose names carry Unity's "
			// (Instance)" suffix that the variation lookup strips.
			if (renderer.materials != null)
			{
				Material[] materials = renderer.materials;
				foreach (Material material in materials)
				{
					if (material != null)
					{
						materialList.Add(material);
						material.SetFloat("_Outline", outline_width);
					}
				}
			}
		}
		
        modelMaterials = materialList.ToArray();
        
		animationTable = Singleton<TableManager>.Instance.animationList.GetRow(rscRow.animation_index);

        // 텍스쳐를 바꿔준다.        
        List<unit_variation_rscRow> unitVariationList = null;
        
		if(npc_id == 0)
		{
	        // TryGetValue is used only to fill unitVariationList; the empty body is intended to do
	        // nothing.
	        if(Singleton<TableManager>.Instance.unit_variation_rscDictionary.TryGetValue((int)rscRow.id, out unitVariationList))
	        {
	        }
		}
		else
		{		
	        if(Singleton<TableManager>.Instance.enemy_variation_rscDictionary.TryGetValue((int)npc_id, out unitVariationList))
	        {
	        }				
		}

        if(null != unitVariationList)
		{
			// Textures load one at a time, each waited on before the next.
			for(int nLoop = 0; nLoop < unitVariationList.Count; ++nLoop)
			{
				// Each texture goes to every material whose name, minus " (Instance)", equals the
				// variation's material name, e.g. "Body (Instance)" matches "Body".
				yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<Texture>(unitVariationList[nLoop].texture, delegate(Texture texture)
				{
					for(int nMaterial = 0; nMaterial < modelMaterials.Length; ++nMaterial)
					{
						if(modelMaterials[nMaterial].name.Replace(" (Instance)", string.Empty) == unitVariationList[nLoop].material)
						{
							modelMaterials[nMaterial].SetTexture("_MainTex", texture);
							Debug.Log(SB.Str(rscRow.id, ":", modelMaterials[nMaterial].name, "/" ,unitVariationList[nLoop].material, ">", texture));
						}
					}
				});
			}
		}
	}

	/// <summary>
	/// Release the object.
	/// </summary>
	public void Release()
	{
		if(modelObject != null)
		{
			// Clears any solid-colour flash so the pooled model goes back unflashed.
			for(int i = 0; i < modelMaterials.Length; ++i)
			{
				modelMaterials[i].SetFloat("_DrawSolidColor", 0.0f);
			}
            
            // Re-enables all mesh renderers before the model returns to the pool.
            GlobalUtils.ActiveSkinnedMesh(modelObject.GetComponentsInChildren<SkinnedMeshRenderer>(), true);
            GlobalUtils.ActiveMesh(modelObject.GetComponentsInChildren<MeshRenderer>(), true);
          
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(modelObject);
			// With modelObject null, Play, PlayQueued and FlashColor become no-ops until the next
			// load.
			modelObject = null;
		}
	}

    #endregion
    
    #region Animation
    
    /// <summary>
    /// Crossfades over DefaultFadeTime and sets start time and speed; Update passes resetQueue
    /// false so the clips queued behind survive.
    /// </summary>
    void PlayInternal(string animationName, bool isReversed, bool resetQueue)
    {
		if(modelObject != null && !string.IsNullOrEmpty(animationName))
        {
            modelAnimation.CrossFade(animationName, GlobalUtils.DefaultFadeTime);
            
            if(isReversed)
            {
                // Reversed playback starts at the clip's end and runs backwards at the negated speed.
                modelAnimation[animationName].speed = pause ? 0f : -speed;
                // Starting at the clip's length lets the negative speed run it back to 0.
                modelAnimation[animationName].time = modelAnimation[animationName].length;
            }
            else
            {
                // The Speed property is applied here, or 0 while paused.
                modelAnimation[animationName].speed = pause ? 0f : speed;
                modelAnimation[animationName].time = 0f;
            }

            if(resetQueue)
                queuedAnimations.Clear();
            // Restarts the margin so Update waits a full fade time before it considers the next
            // queued clip.
            queueMargin = 0f;
        }
    }

    /// <summary>
    /// Records current even if the name is empty or no model is loaded.
    /// </summary>
    void PlayInternal(AnimationType animation, bool isReversed, bool resetQueue)
    { 
        string name = AnimationTypeToString(animation);
        
        current = animation;
        PlayInternal(name, isReversed, resetQueue);
	}

	/// <summary>
	/// Play the animation.
	/// </summary>
	/// <param name="animationName">Animation name.</param>
	public void Play(string animationName)
	{
        PlayInternal(animationName, false, true);
	}

	/// <summary>
	/// Play the animation.
	/// </summary>
	/// <param name="animation">Animation.</param>
	public void Play(AnimationType animation)
	{
        PlayInternal(animation, false, true);
	}

	/// <summary>
	/// Play the animation reversed.
	/// </summary>
	/// <param name="animation">Animation.</param>
	public void PlayReversed(AnimationType animation)
	{
        PlayInternal(animation, true, true);
	}

	/// <summary>
	/// Queued animation.
	/// </summary>
	/// <param name="animation">Animation.</param>
	public void PlayQueued(AnimationType animation)
	{
		if(modelObject != null)
		{
			string name = AnimationTypeToString(animation);
            
            if(!string.IsNullOrEmpty(name))
                queuedAnimations.Enqueue(name);
        }
    }
    
    /// <summary>
    /// Plays the queued.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    public void PlayQueued(string animationName)
    {
		if(modelObject != null && !string.IsNullOrEmpty(animationName))
            queuedAnimations.Enqueue(animationName);
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Runs each frame only while clips are queued.
        if (queuedAnimations.Count >= 1)
        {
            if (queueMargin >= GlobalUtils.DefaultFadeTime)
            {
                // The highest-weight state counts as the current clip.
                string currentAnimation = GetCurrentAnimation(modelAnimation);

                // With a 2-second clip and a 0.3-second fade time, the next queued clip starts
                // once the current one reaches 1.7 seconds, so the fade ends near its end.
                if (!string.IsNullOrEmpty(currentAnimation)
                    && modelAnimation[currentAnimation].time >= modelAnimation[currentAnimation].length - GlobalUtils.DefaultFadeTime)
                {
					PlayInternal(queuedAnimations.Dequeue(), false, false);
                }
            }
            // Added after the check, so the first frame after a PlayInternal never dequeues.
            queueMargin += Time.deltaTime;
        }
    }

    /// <summary>
    /// Starts a flash only when a model is loaded, since DoFlashColor reads modelMaterials.
    /// </summary>
    public void FlashColor(float duration, Color color)
    {
        if(modelObject != null)
            StartCoroutine(DoFlashColor(duration, color));
    }

    /// <summary>
    /// Turns on the solid colour for all model materials, then turns it off after duration seconds.
    /// </summary>
    IEnumerator DoFlashColor(float duration, Color color)
    {
        for(int i = 0; i < modelMaterials.Length; ++i)
        {
            modelMaterials[i].SetFloat("_DrawSolidColor", 1.0f);
            modelMaterials[i].SetColor("_SolidColor", color);
        }
        yield return new WaitForSeconds(duration);

        for(int i = 0; i < modelMaterials.Length; ++i)
        {
            modelMaterials[i].SetFloat("_DrawSolidColor", 0.0f);
        }
    }

    string AnimationTypeToString(AnimationType type)
    {
        switch (type)
        {
            //디폴트 애니메이션 제외
            case AnimationType.BattleIdle:
                return animationTable.Battle_Idle;

            case AnimationType.Walk:
                // Falls back to the Run clip when the model has no Walk clip.
                return modelAnimation.GetClip(animationTable.Walk) != null ? animationTable.Walk : animationTable.Run;

            case AnimationType.Run:
                return animationTable.Run;

            case AnimationType.Damage:
                return animationTable.Damage;
                
            case AnimationType.Dead:
                return animationTable.Dead;

            case AnimationType.Key_Motion:
                return animationTable.Key_Motion;

            case AnimationType.Union_Key:
                return animationTable.Union_Key;

            case AnimationType.Union_Idle:
                return animationTable.Union_Idle;

            case AnimationType.Union_Emo01:
                return animationTable.Union_emo01;
        }
        // None returns empty, which PlayInternal ignores and PlayQueued does not enqueue.
        return string.Empty;
    }

    /// <summary>
    /// Starting below zero means the first state is chosen even at weight 0; ties keep the earlier
    /// state, and an empty string comes back only when the component has no states.
    /// </summary>
    string GetCurrentAnimation(Animation animation)
    {
        float maxWeight = -1f;
        string foundAnimation = string.Empty;

        foreach (AnimationState state in animation)
        {
            if (state.weight > maxWeight)
            {
                foundAnimation = state.name;
                maxWeight = state.weight;
            }
        }

        return foundAnimation;
    }
    #endregion
}
