/*
 * Base behaviour for an enemy standing on a NodeScript: it caches the renderer of the child sprite
 * object, runs an endless squash-and-stretch loop on that child, and leaves path choice to
 * subclasses through MoveEnemy. A usual cycle is SpawnAtNode, which makes the sprite invisible
 * with a random facing, then FadeInAndMove, which fades in and starts MoveEnemy either at once or
 * after the tutorial stops blocking. Tweens live on two transforms, the root for movement and the
 * sprite child for the wobble, so the pause, stop and fade methods act on both.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;
using DG.Tweening;

public abstract class EnemyScript : MonoBehaviour
{
    [HideInInspector]
    public NodeScript curNode;
    public GameObject myCharObject; // the object with the sprite that will move and show animation

    [HideInInspector]
    public bool canBeAttacked;

    public List<Sprite> deathSpriteList = new List<Sprite>();
    public Sprite lookSideSprite;
    public Sprite lookUpSprite;
    public Sprite lookDownSprite;

    protected SpriteRenderer _spriteRenderer;   // the renderer of the sprite object

    void Awake()
    {
        // Awake runs before Start, so the wobble tweens in Start can use this renderer.
        _spriteRenderer = myCharObject.GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        var temp = _spriteRenderer.transform.localScale;
        // Example: a child scale of (1,1) starts at (0.9,1.1), then tweens to the absolute
        // (1.1,0.9) in 0.36 s and back again forever, since a loop count of -1 means infinite
        // yoyo.
        temp.x *= 0.9f;
        temp.y *= 1.1f;

        _spriteRenderer.transform.localScale = temp;

        var seq = DOTween.Sequence();
        seq.Append(_spriteRenderer.transform.DOScaleX(1.1f, 0.36f));
        seq.Join(_spriteRenderer.transform.DOScaleY(0.9f, 0.36f));

        seq.SetLoops(-1, LoopType.Yoyo);
    }

    public void TogglePauseMovement()
    {
        transform.DOTogglePause();
        _spriteRenderer.transform.DOTogglePause();    // for the tumble effects
    }

    public void SpawnAtNode(NodeScript node)
    {
        _spriteRenderer.DOFade(0, 0.1f);
        // Completing the 0.1 s fade at once leaves the sprite fully transparent right away.
        _spriteRenderer.DOComplete();

        curNode = node;
        transform.localScale = Vector3.one * NodePreData.tileSizeForSeven;

        // The int Range excludes 4, so this gives one of the four moves, UP to RIGHT; DEATH would
        // keep the sprite cleared when the enemy was pooled.
        PlayAnimation((Direction)Random.Range(0, 4));
    }

    public void FadeInAndMove(bool withMove = true)
    {
        if (withMove)
        {
            if (TutorialManager.instance.isTutorialBlocking)
            {
                _spriteRenderer.DOFade(1f, 0.2f);
                Timing.RunCoroutine(_WaitForTutorialToLower());
            }
            else
            {
                 // The move starts only once the 0.2 s fade-in ends; if the game paused during
                 // that time, the fresh move tween is paused at once to match.
                 _spriteRenderer.DOFade(1f, 0.2f).OnComplete(() =>
                {
                    MoveEnemy();
                    if (LevelManager.instance.gameState == GameState.PAUSED)
                    {
                        TogglePauseMovement();
                    }
                });
            }
        }
        else
        {
            _spriteRenderer.DOFade(1f, 0.2f);
        }
    }

    public void FadeOutAndStop()
    {
        _spriteRenderer.DOFade(0f, 0.2f);
        // Any running move is finished before the pause toggle, so the enemy stops on a whole
        // node.
        transform.DOComplete();
        transform.DOTogglePause();
        _spriteRenderer.transform.DOTogglePause();
    }

    public void StopMovement()
    {
        // Killing the child's tweens also ends the endless wobble loop started in Start.
        transform.DOKill();
        _spriteRenderer.transform.DOKill();
    }

    protected IEnumerator<float> PlayDeathAnimation()
    {
        // Each frame waits 0.1 s before showing, so four frames take 0.4 s; afterwards the sprite
        // is cleared and the object goes back to the pool.
        for (int i = 0; i < deathSpriteList.Count; i++)
        {
            yield return Timing.WaitForSeconds(0.1f);

            _spriteRenderer.sprite = deathSpriteList[i];
        }

        _spriteRenderer.sprite = null;
        ObjectPool.instance.PoolObject(gameObject);
    }

    // called when killed
    public abstract void KillEnemy(bool haveSound, bool canDivide = true);

    // called when enemy has finished tween and can move on
    protected abstract void MoveEnemy();

    // helper function to determine what sprite to use
    protected void PlayAnimation(Direction dir)
    {
        if (dir == Direction.UP)
        {
            _spriteRenderer.sprite = lookUpSprite;
        }
        else if (dir == Direction.DOWN)
        {
            _spriteRenderer.sprite = lookDownSprite;
        }
        else if (dir == Direction.RIGHT)
        {
            _spriteRenderer.sprite = lookSideSprite;
            // flipX is set for both side directions so a facing left over from an earlier move
            // never sticks.
            _spriteRenderer.flipX = true;
        }
        else if (dir == Direction.LEFT)
        {
            _spriteRenderer.sprite = lookSideSprite;
            _spriteRenderer.flipX = false;
        }
    }

    IEnumerator<float> _WaitForTutorialToLower()
    {
        // Polls once per frame; the fade begun before this coroutine is then forced to its end so
        // the sprite is opaque when movement begins.
        while (TutorialManager.instance.isTutorialBlocking)
        {
            yield return 0f;
        }

        _spriteRenderer.DOComplete();
        MoveEnemy();
    }
}
