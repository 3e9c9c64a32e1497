/*
 * Runs the free-elixir tutorial. ShowFreeElixir grows the elixir and rays, then unlocks the button
 * this script sits on. A tap sends the elixir flying to the level's hint button, which grows in as
 * the elixir shrinks. On arrival it grants 5 elixir and 5 hints, queues the ELIXIR_2 tutorial and
 * starts it once that scale sequence completes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using MovementEffects;

public class FreeHintTutorial : MonoBehaviour {
  private Button freeHintButton;
  public Image elixirImage;
  public Image spinRayImage;
  public GameObject elixirText;

  private void Awake () {
    freeHintButton = this.GetComponent<SCButton> ();
    elixirImage.transform.localScale = Vector3.zero;
    spinRayImage.transform.localScale = Vector3.zero;
  }

  private void Start () {
    freeHintButton.onClick.AddListener ( () => {
      OnClickFreeElixir ();
    } );
  }

  public void ShowFreeElixir () {
    // A (0,1,0) scale keeps the hint button flat in x until ShowHintButton scales it to one.
    LevelManager.instance.uiManager.hintButton.transform.localScale = Vector3.up; ;
    LevelManager.instance.uiManager.hintButton.gameObject.SetActive ( true );
    freeHintButton = this.GetComponent<Button> ();
    // Stays locked until both grow tweens finish and SetButtonInteractable runs.
    freeHintButton.interactable = false;
    SoundManager.instance.PlaySFX ( AudioID.FREE_STUFF_TUTORIAL );
    Sequence mSeq = DOTween.Sequence ();
    mSeq.Append ( elixirImage.transform.DOScale ( Vector3.one, 0.5f ) )
        .Append ( spinRayImage.transform.DOScale ( Vector3.one, 0.5f ) )
        .OnComplete ( SetButtonInteractable );

    // Endless spin, stopped by the DOKill in GetFreeHint.
    spinRayImage.transform.DORotate ( Vector3.forward * 180f, 5f, RotateMode.Fast ).SetLoops ( -1, LoopType.Restart ).SetEase ( Ease.Linear );
  }

  public void OnClickFreeElixir () {
    SoundManager.instance.PlaySFX ( AudioID.CLICK_02 );
    GetFreeHint ();
  }

  private void GetFreeHint () {
    TutorialDataHolder.instance.free_elixir_tutorial = true;
    freeHintButton.interactable = false;
    elixirText.SetActive ( false );
    spinRayImage.transform.DOKill ();
    spinRayImage.transform.DOScale ( Vector3.zero, 0.5f );
    SoundManager.instance.PlaySFX ( AudioID.HINT );
    // The elixir flies to the hint button's world position, and ShowHintButton runs on arrival.
    elixirImage.transform.DOMove ( LevelManager.instance.uiManager.hintButton.GetComponent<RectTransform> ().position, 1f ).OnComplete ( ShowHintButton );
  }

  private void SetButtonInteractable () {
    freeHintButton.interactable = true;
  }

  private void ShowHintButton () {
    var hintButton = LevelManager.instance.uiManager.hintButton.transform;
    // Queued here so that StartTutorial, called in ShowTutorial after the sequence, has it.
    TutorialManager.instance.AppendTutorial ( TutorialType.ELIXIR_2 );
    Sequence mSeq = DOTween.Sequence ();
    mSeq.Append ( elixirImage.transform.DOScale ( Vector3.zero, 0.5f ) )
        .Join ( hintButton.DOScale ( Vector3.one, 0.5f ) )
        .OnComplete ( ShowTutorial );
    PlayerData.instance.playerElixir += 5;
    LevelManager.instance.curHint += 5;
    gameObject.SetActive ( false );
  }

  private void ShowTutorial () {
    TutorialManager.instance.StartTutorial ();
  }
}
