/*
 * Shows the player's remaining life count with an animation. Start caches the animator and the
 * player and sets the sprite, and RoleReduceLife plays the effect and refreshes the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReduceContentEffect : MonoBehaviour
{
	public Text content;
	private Animator _animator;
	private RoleController _roleController;

	private void Start()
	{
		this._animator = base.GetComponent<Animator>();
		this._roleController = MonoSingleton<GameManager>.Instance().controller.runPlayer;
		MonoSingleton<GameManager>.Instance().SetImageSprite(base.GetComponent<Image>(), "Image_00028", true);
	}

	public void RoleReduceLife()
	{
		this._animator.SetBool("isFire", true);
		this.content.text = this._roleController.lifeCount.ToString();
	}
}
