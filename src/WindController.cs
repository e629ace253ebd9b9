/*
 * Draws a pinwheel whose leaves light up to match a block's filled flags, and spins it through its
 * Animator. UpdateSorting places all parts on one sorting layer with fixed order offsets.
 * PaintPinWheel is called after each move to sync the leaves and start the rotation.
 */
using WelleVo.Utils;
using System;
using WelleVo.Lorlabex.Core;
using UnityEngine;

/// <summary>
/// 转盘控制器
/// </summary>
public class WindController : MonoBehaviour{
    #region Member Variables
    public SpriteRenderer[] Leaves;
    public SpriteRenderer Pin;
    public SpriteRenderer[] EmptyLeaves;
    public SpriteRenderer BlurImage;
    private Animator _animator;
    public ParticleSystem StarParticles;
    public Color[] ParticleColors;
    #endregion

    #region Unity Event Funs
    public void Awake()
    {
        _animator = GetComponent<Animator>();
    }
    #endregion

    #region Member Funs
    public void UpdateSorting(int layerId, int layerOrder)
    {
        Pin.sortingLayerID = layerId;
        // With layerOrder 5 the pin gets 107, the blur and filled leaves 106 and the empty leaves
        // 105, keeping the pin on top.
        Pin.sortingOrder = layerOrder + 102;

        BlurImage.sortingLayerID = layerId;
        BlurImage.sortingOrder = layerOrder + 101;

        for (var i = 0; i < EmptyLeaves.Length; ++i)
        {
            var leaf = EmptyLeaves[i];
            leaf.sortingLayerID = layerId;
            leaf.sortingOrder = layerOrder + 100;
        }

        for (var i = 0; i < Leaves.Length; ++i)
        {
            var leaf = Leaves[i];
            leaf.sortingLayerID = layerId;
            leaf.sortingOrder = layerOrder + 101;
        }
    }


    /// <summary>
    /// 根据数据绘制表盘，每手操作都会进行绘制
    /// </summary>
    public void PaintPinWheel(PinWheelBlock pinWheel, bool allColored)
    {
        if (allColored)
            GetComponent<Animator>().SetInteger("STATE", 2);

		try 
		{
	        for (int i = 0; i < pinWheel.FilledData.Length; ++i)
	        {
		        if (Leaves[i].gameObject.activeSelf != pinWheel.FilledData[i])
		        {
	        		Leaves[i].gameObject.SetActive(pinWheel.FilledData[i]);
					// Set only when a leaf changes state, so the particle colour comes from the
					// last changed index.
					StarParticles.startColor = ParticleColors[i];
		        }
	        }
			PlayRotate();
		} catch(Exception e) {
			LogManager.Error(LogTags.LEVEL, "WindController > Paint Pin Wheel Error:{0}", e);
		}
    }
	
	//开始转动
	private void PlayRotate()
	{
		_animator.enabled = true;
	}
	
	//停止转动
	public void StopRotate()
	{
		_animator.enabled = false;
	}
	#endregion
	
	#region override funs
	private void OnDestroy()
	{
		//member
		Leaves = null;
		Pin = null;
		EmptyLeaves = null;
		BlurImage = null;
		_animator = null;
		StarParticles = null;
		ParticleColors = null;
	}
	#endregion
}
