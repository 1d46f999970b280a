/*
 * Cycles a child SpriteRenderer through a sprite list and copies each sprite's texture into the
 * renderer's material. Start waits 0.3 real seconds and then shows the first sprite, and Update
 * swaps sprites on a fixed interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BillboardText : MonoBehaviour
{
    [SerializeField] [Tooltip("Índice do sprite inicial no Outdoor")] int _spriteIndex;
    private SpriteRenderer _spriteComponent;
    [SerializeField] List<Sprite> _billboardSprites = new List<Sprite>();
    [SerializeField] float _timeToChangeSprite = 7f;
    float _changeInterval;

    IEnumerator Start()
    {
        _spriteComponent = GetComponentInChildren<SpriteRenderer>();
        _changeInterval = _timeToChangeSprite;
        yield return new WaitForSecondsRealtime(0.3f);
        ChangeBillboard();
    }

    void Update()
    {
        // _timeToChangeSprite is reused as the next deadline in game seconds. With 7, swaps happen
        // at 7, 14, 21 and so on, each time adding the interval saved in Start. After the last
        // sprite the index wraps back to 0.
        if(Time.time > _timeToChangeSprite)
        {
            ChangeBillboard();
            _timeToChangeSprite += _changeInterval;
        }else{
            return;
        }
    }

    private void ChangeBillboard()
    {
        _spriteComponent.sprite = _billboardSprites[_spriteIndex];
        _spriteComponent.material.mainTexture = _spriteComponent.sprite.texture;
        
        if(_spriteIndex < _billboardSprites.Count-1)
        {
            _spriteIndex++;
        }else{
            _spriteIndex = 0;
        }
    }
}
