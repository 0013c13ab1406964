/*
 * Holds a list of SpriteAnimation entries, runs their coroutines on this component and remembers
 * the last one started, so only that one is stopped or queried. Start can auto-play the first
 * entry, and OnDisable cancels the current one.
 */
using System;
using System.Collections.Generic;
using Talvolor;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
  public bool autoAnimate;
  public bool resScalable;

  public int selected;

  [SerializeField]
  private List<SpriteAnimation> m_animations;

  [SerializeField]
  private MeshFilter m_filter;

  //Helper vars:
  private SpriteAnimation lastAnimation;


  public List<SpriteAnimation> animations { get { return m_animations; } }

  public int animationsCount { get { return m_animations.Count; } }

  public MeshFilter filter
  {
    get { return m_filter; }
    set
    {
      if (m_filter == value) { return; }
      m_filter = value;
    }
  }

  public Material material { get { return renderer.sharedMaterial; } }

  /// <summary>
  /// Reads false until some animation has been played.
  /// </summary>
  public bool isPlaying { get { return lastAnimation != null ? lastAnimation.isPlaying : false; } }


  //Unity directives:
  private void Start()
  {
    if (autoAnimate && m_animations.Count > 0 && !isPlaying)
    {
      PlayAnimation(m_animations[0].name);
    }
  }

  private void OnDisable()
  {
    if (lastAnimation != null)
    {
      lastAnimation.StopAnimation();
    }
  }


  //Public Functions:
  public void PlayAnimation(string name)
  {
    PlayAnimation(name, false, null);
  }

  public void PlayAnimation(string name, bool forcePlay)
  {
    PlayAnimation(name, forcePlay, null);
  }

  public void PlayAnimation(string name, Action<string, bool> OnAnimationEnd)
  {
    PlayAnimation(name, false, OnAnimationEnd);
  }

  public void PlayAnimation(string name, bool forcePlay, Action<string, bool> OnAnimationEnd)
  {
    // Replaying the current animation by name is ignored while it runs unless forcePlay is set; a
    // forced restart cancels and replays it, and the newer run ends the old coroutine without
    // firing its end callback.
    if (lastAnimation != null && lastAnimation.name == name)
    {
      if (lastAnimation.isPlaying)
      {
        if (forcePlay) { lastAnimation.StopAnimation(); }
        else { return; }
      }
      // The callback is replaced on every play, even with null.
      lastAnimation.OnAnimationEnd = OnAnimationEnd;
      lastAnimation.PlayAnimation(this);
    }
    else
    {
      // The first entry with a matching name is used.
      SpriteAnimation sa = m_animations.Find(x => x.name == name);
      if (sa != null)
      {
        // The previous animation is canceled here, so its own end callback fires with canceled
        // true on its next frame.
        if (lastAnimation != null && lastAnimation.isPlaying) { lastAnimation.StopAnimation(); }
        sa.OnAnimationEnd = OnAnimationEnd;
        sa.PlayAnimation(this);
        lastAnimation = sa;
      }
      else
      {
        Debug.Log("No animation could not be found with that name.");
      }
    }
  }

  public void StopAnimation()
  {
    if (isPlaying)
    {
      lastAnimation.StopAnimation();
    }
  }

  public SpriteAnimator CopyTo(GameObject target)
  {
    SpriteAnimator animator = target.AddComponent<SpriteAnimator>();
    animator.autoAnimate = this.autoAnimate;
    animator.resScalable = this.resScalable;
    // filter is null when the target has no MeshFilter; selected and the last played animation are
    // not copied.
    animator.filter = target.GetComponent<MeshFilter>();
    animator.m_animations = new List<SpriteAnimation>();
    for (int i = 0; i < animationsCount; i++)
    {
      animator.m_animations.Add(m_animations[i].CopyTo(m_animations[i].name));
    }
    return animator;
  }
}
