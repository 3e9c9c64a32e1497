/*
 * Runs the free-gold tutorial as a chain of taps. ShowFreeGold animates the reward in, and two
 * taps on the free-gold button first change the message and then grant 200 gold. Coins then fly
 * from the reward image to the character button, and tapping that button opens the character
 * panel, whose purchase button hands off to the gacha flow. OpenEndTutorial later brings the panel
 * back, and a pointer-down on it ends the tutorial. TutorialManager.runningTutorial is set while
 * the tutorial holds the screen and cleared at the purchase hand-off and at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using MovementEffects;

public class FreeGoldTutorial : MonoBehaviour {
  public SCButton freeGoldButton;
  public SCButton purchaseButton;
  public SCButton panelButton;
  public Image goldImage;
  public Image spinRayImage;
  public TextMeshProUGUI goldText;
  public GameObject charButton;
  public GameObject handImage;
  public GameObject instructionPanel;
  public GameObject charHandImage;
  public GameObject goldPrefabs;

  /// <summary>
  /// Amount shown on goldText. FlyingGoldAnimations takes 20 off per coin, so 200 empties after ten
  /// steps.
  /// </summary>
  private int   counter = 200;
  /// <summary>
  /// Index of the next coin TurnOffObj hides. It advances once per finished fly-in tween.
  /// </summary>
  private int   objectCounter;
  public TextMeshProUGUI panelText;
  public RectTransform  panelRect;

  [SerializeField] private string tapHereRichTag      = string.Empty;
  [SerializeField] private string tapAnywhereRichTag  = string.Empty;
  private List<GameObject> spawnedObj = new List<GameObject> ();
  /// <summary>
  /// Counts taps on the free-gold button: the first changes the message, the second pays out.
  /// </summary>
  private int msgCounter;
  private Sequence mSeq;
  public GameObject raycastImage;
  public GraphicRaycaster gRayCaster;

  private void Awake () {
    // The reward visuals start at zero scale so ShowFreeGold can grow them in.
    goldImage.transform.localScale = Vector3.zero;
    spinRayImage.transform.localScale = Vector3.zero;
  }

  private void Start () {
    instructionPanel.SetActive ( true );
    goldText.text = "x" + counter;

    freeGoldButton.onClick.AddListener ( () => {
      OnClickFreeGold ();
    } );

    purchaseButton.onClick.AddListener ( () => {
      OnClickPurchase ();
    } );

    // Uses pointer-down rather than click, so the end panel closes as soon as it is pressed.
    panelButton.AddListenerForOnPointerDown ( () => {
      EndTutorial ();
    } );

    charButton.GetComponent<SCButton> ().AddListenerForOnPointerDown ( () => {
      OnClickCharacter ();
    } );
  }

  public void ShowFreeGold () {
    panelText.text = TutorialManager.instance.tutorialData.gold_tut_1 + "\n\n" + tapAnywhereRichTag;
    TutorialManager.instance.runningTutorial = true;
    gameObject.SetActive ( true );
    charButton.SetActive ( false );
    // Both buttons stay locked until the intro sequence finishes and SetButtonInteractable runs.
    freeGoldButton.interactable = false;
    purchaseButton.interactable = false;
    handImage.SetActive ( false );
    SoundManager.instance.PlaySFX ( AudioID.FREE_STUFF_TUTORIAL );
    mSeq = DOTween.Sequence ();
    // The gold image grows, then the rays grow while the panel slides to y -748 alongside them.
    // The free-gold button unlocks only after all of this finishes.
    mSeq.Append ( goldImage.transform.DOScale ( Vector3.one, 0.5f ) )
        .Append ( spinRayImage.transform.DOScale ( Vector3.one, 0.5f ) )
        .Join ( panelRect.DOAnchorPosY ( -748f, 0.4f ).SetEase ( Ease.OutBack ) )
    .OnComplete ( SetButtonInteractable );

    // Endless spin of the rays, stopped by the DOKill in GetFreeGold.
    spinRayImage.transform.DORotate ( Vector3.back * 180f, 5f, RotateMode.Fast ).SetLoops ( -1, LoopType.Restart ).SetEase ( Ease.Linear );
  }

  public void OnClickFreeGold () {
    SoundManager.instance.PlaySFX ( AudioID.CLICK_02 );
    msgCounter++;

    // The first tap (msgCounter 1) shows the second message with a hop. The second tap (msgCounter
    // 2) slides the panel away and pays out.
    if ( msgCounter < 2 ) {
      panelText.text = TutorialManager.instance.tutorialData.gold_tut_2 + "\n\n" + tapAnywhereRichTag;
      panelRect.DOJumpAnchorPos ( panelRect.anchoredPosition, 60f, 1, 0.3f );
    } else {
      panelRect.DOAnchorPosY ( -1324f, 0.4f ).SetEase ( Ease.InBack );
      
      GetFreeGold ();
    }
  }

  public void OnClickCharacter () {

    SoundManager.instance.PlaySFX ( AudioID.CLICK_02 );
    UIHelper.JumpUIButton ( charButton.GetComponent<RectTransform> () );
    OpenCharPanel ();
  }

  public void OnClickPurchase () {
    OpenPurchase ();
  }

  private void GetFreeGold () {
    // Finishes the slide started in OnClickFreeGold before another tween drives the same anchor,
    // so the two don't run together.
    panelRect.DOComplete ();
    panelRect.DOAnchorPosY ( -1324f, 0.3f );
    freeGoldButton.interactable = false;
    PlayerData.instance.playerGold += 200;
    // Stops the looping rotation before the rays shrink away.
    spinRayImage.transform.DOKill ();
    spinRayImage.transform.DOScale ( Vector3.zero, 0.5f ).OnComplete ( () => {
      spinRayImage.DOKill ();
    } );
    TutorialDataHolder.instance.free_money_tutorial = true;
    Timing.RunCoroutine ( FlyingGoldAnimations () );
  }

  private void SetButtonInteractable () {
    freeGoldButton.interactable = true;
  }

  private void OpenGuidedGameOver () {
    charButton.SetActive ( true );
    handImage.SetActive ( true );
    handImage.transform.DOJump ( handImage.transform.position, 0.2f, 1, 1f ).SetLoops ( -1 );
  }

  private void OpenCharPanel () {
    var gameOver = UIManager.instance.GetUIPanel ( UIPanelType.GAME_OVER );
    handImage.transform.DOKill ();
    handImage.SetActive ( false );
    charButton.SetActive ( false );
    // The character panel opens only once the game-over panel has finished closing, through this
    // callback.
    gameOver.ClosePanel ( OpenCharPanelWithOverlay );
  }

  private void OpenCharPanelWithOverlay () {
    UIManager.instance.OpenPanel ( UIPanelType.CHARACTER );
    Timing.RunCoroutine ( DelayInstructionPanel () );
  }

  /// <summary>
  /// Sets the third message at once but waits 0.9 s while the character panel opens, then slides
  /// the panel in and enables purchase.
  /// </summary>
  private IEnumerator<float> DelayInstructionPanel () {
    panelText.text = TutorialManager.instance.tutorialData.gold_tut_3;
    yield return Timing.WaitForSeconds ( 0.9f );
    SoundManager.instance.PlaySFX ( AudioID.TUTORIAL_OPEN );
    panelRect.DOAnchorPosY ( 0f, 0.5f );
    purchaseButton.gameObject.SetActive ( true );
    charHandImage.transform.DOJump ( charHandImage.transform.position, 0.2f, 1, 1f ).SetLoops ( -1 );
    purchaseButton.interactable = true;
  }

  // Timing Coroutine
  private IEnumerator<float> FlyingGoldAnimations () {
    // Builds a ring of targets of radius 1.5 around the gold image. Each coin starts on the image
    // and is stored at the same index as its target, so the loops below pair coins and targets by
    // index.
    var spawnPos = new List<Vector3> ();
    float radius = 1.5f;
    float numberOfAngle = 0.62831855f /** PI/5 (36 DEG) in Radian*/;
    for ( float angle = 0; angle < 2 * Mathf.PI; angle += numberOfAngle ) {
      float x = radius * Mathf.Cos ( angle );
      float y = radius * Mathf.Sin ( angle );
      Vector3 pos = new Vector3 ( x, y, 0 );
      pos.z = goldImage.transform.position.z;
      pos.x += goldImage.transform.position.x;
      pos.y += goldImage.transform.position.y;
      spawnPos.Add ( pos );

      var obj = Instantiate ( goldPrefabs );
      obj.transform.position = goldImage.transform.position;
      spawnedObj.Add ( obj );
    }

    // Every 0.1 s a coin flies out, the image loses a tenth of its scale and the count drops. At i
    // = 0 the label shows x200 and at i = 9 it shows x20; counter then hits 0, and the label and
    // image vanish.
    for ( int i = 0; i < 10; i++ ) {
      SoundManager.instance.PlaySFX ( AudioID.FREE_GOLD_FLY );
      goldImage.transform.localScale = Vector3.one - ( Vector3.one * i / 10 );
      spawnedObj[i].transform.DOMove ( spawnPos[i], 0.5f );
      goldText.text = "x" + counter;
      counter -= 20;
      if ( counter <= 0 ) {
        goldText.text = string.Empty;
        goldImage.transform.localScale = Vector3.zero;
      }
      yield return Timing.WaitForSeconds ( 0.1f );
    }

    // After a pause, the coins head to the character button 0.1 s apart, and each arrival calls
    // TurnOffObj.
    yield return Timing.WaitForSeconds ( 0.8f );
    for ( int i = 0; i < 10; i++ ) {
      yield return Timing.WaitForSeconds ( 0.1f );
      spawnedObj[i].transform.DOMove ( charButton.transform.position, 0.5f ).OnComplete ( TurnOffObj );
    }
  }

  /// <summary>
  /// Coins launch in index order with equal durations, so they land in that order and objectCounter
  /// hides the matching coin. When the count reaches the list size, every coin is destroyed and the
  /// character button appears.
  /// </summary>
  private void TurnOffObj () {
    SoundManager.instance.PlaySFX ( AudioID.CHEST_GOLD_GET );
    spawnedObj[objectCounter].SetActive ( false );
    objectCounter++;

    if ( objectCounter >= spawnedObj.Count ) {
      for ( int i = 0; i < spawnedObj.Count; i++ ) {
        Destroy ( spawnedObj[i] );
      }
      ShowCharButton ();
    }
  }

  private void ShowCharButton () {
    charButton.SetActive ( true );
    handImage.SetActive ( true );
    handImage.transform.DOJump ( handImage.transform.position, 0.2f, 1, 1f ).SetLoops ( -1 );
  }

  /// <summary>
  /// Hands control to the character panel's purchase. The instruction panel is hidden and parked at
  /// y -1378 so OpenEndTutorial can slide it back to 0. The gacha panel is flagged for its extra
  /// instruction.
  /// </summary>
  private void OpenPurchase () {
    TutorialManager.instance.runningTutorial = false;
    raycastImage.SetActive ( false );
    charHandImage.transform.DOKill ();
    charHandImage.SetActive ( false );
    panelRect.gameObject.SetActive ( false );
    panelRect.anchoredPosition = new Vector2 ( 0f, -1378f );
    var charPanel = UIManager.instance.GetUIPanel ( UIPanelType.CHARACTER ) as CharacterUIPanel;
    charPanel.OnClickPurchase ();
    GachaUIPanel tPanel = (GachaUIPanel)UIManager.instance.GetUIPanel ( UIPanelType.GACHA );
    tPanel.haveExtraInstruction = true;
  }

  /// <summary>
  /// Brings the panel back with the fourth message and the tap-here prompt. It re-enables the
  /// raycaster and raycast image so the pointer-down on panelButton can end the tutorial.
  /// </summary>
  public void OpenEndTutorial () {
    TutorialManager.instance.runningTutorial = true;
    purchaseButton.gameObject.SetActive ( false );
    gRayCaster.enabled = true;
    raycastImage.SetActive ( true );
    panelRect.gameObject.SetActive ( true );
    panelRect.DOAnchorPosY ( 0f, 0.4f ).SetEase ( Ease.OutBack );
    panelText.text = TutorialManager.instance.tutorialData.gold_tut_4 + "\n\n" + tapHereRichTag;
  }

  private void EndTutorial () {
    TutorialManager.instance.runningTutorial = false;
    SoundManager.instance.PlaySFX ( AudioID.CLICK_02 );
    gameObject.SetActive ( false );
  }
}
