/*
 * Manages ten character sprite slots, each with a sub-sprite child, and applies scene image data
 * to them. SetControlComponents finds each SpriteN object and its subSpriteN child and links them
 * with SetSpriteParent. SetSprite and SetSubSprite update the slots named by each entry's id, then
 * clear every slot the list did not mention. GetSprite and GetSubSprite capture the current
 * transforms as ten entries, one per slot. SetClear resets every slot to hidden, with no sprite
 * and a default transform.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

using CoreSystem;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;

namespace AvgSystem {
    public class AvgCharsStageHandler : ComponentsControlBase {
        [SerializeField]
        private AvgMoveHandler[] m_Sprites = new AvgMoveHandler[10];
        [SerializeField]
        private AvgMoveHandler[] m_subSprites = new AvgMoveHandler[10];
        public AvgMoveHandler[] Sprites {
            get { return m_Sprites; }
        }
        public AvgMoveHandler[] subSprites {
            get { return m_subSprites; }
        }

        void Start() {
            SetControlComponents();
        }
        void Update() {
        }
        public void SetClear() {
            for( int i = 0; i < 10; i++ ) {
                setClearSprite( m_Sprites[i] );
                setClearSprite( m_subSprites[i] );
            }
        }
        /// <summary>
        /// Null slots are skipped. Otherwise the slot is hidden, its sprite is dropped, and its
        /// position, scale and rotation are reset.
        /// </summary>
        public void setClearSprite( AvgMoveHandler sp ) {
            if( sp != null ) {
                sp.spriteRenderer.enabled = false;
                sp.spriteRenderer.sprite = null;
                sp.transform.localPosition = Vector3.zero;
                sp.transform.localScale = Vector3.one;
                sp.transform.localEulerAngles = Vector3.zero;
            }
        }
        /// <summary>
        /// sk also copies transform and color from the data; ed is passed through to
        /// updatePng2SpriteData. Each id must lie between 0 and the array length minus 1. Null
        /// entries are skipped, and with duplicate ids the later entry wins. For example, ids 2 and
        /// 5 update those two slots and clear the other eight.
        /// </summary>
        public void SetSprite( List<avgViewImageData> listobj, bool sk, bool ed ) {
            // ls[i] records whether slot i was updated in this call. Slots still false are cleared
            // in the second pass.
            List<bool> ls = new List<bool>();
            for( int i = 0; i < m_Sprites.Length; i++ ) {
                ls.Add( false );
            }
            for( int i = 0; i < listobj.Count; i++ ) {
                avgViewImageData p = listobj[i];
                if( p != null ) {
                    int n = p.id;
                    if( m_Sprites[n] != null ) {
                        m_Sprites[n].updatePng2SpriteData( p, 0.5f, 0, binaryLoad.LoadType.Auto, ed );
                        m_Sprites[n].spriteRenderer.enabled = p.enable;
                        // bill switches the billboard component on or off for this slot.
                        m_Sprites[n].spriteBillboard.enabled = p.bill;
                        if( sk ) {
                            m_Sprites[n].setData2Transform( p );
                            m_Sprites[n].setData2Color( p );
                        }
                        ls[n] = true;
                    }
                }
            }
            for( int i = 0; i < ls.Count; i++ ) {
                if( !ls[i] && m_Sprites[i] != null ) {
                    m_Sprites[i].spriteRenderer.sprite = null;
                    m_Sprites[i].spriteRenderer.enabled = false;
                }
            }
        }
        /// <summary>
        /// Follows the same flow as SetSprite, except there is no billboard toggle and sk applies
        /// only color, not transform.
        /// </summary>
        public void SetSubSprite( List<avgViewImageData> listobj, bool sk, bool ed ) {
            List<bool> ls = new List<bool>();
            for( int i = 0; i < m_subSprites.Length; i++ ) {
                ls.Add( false );
            }
            for( int i = 0; i < listobj.Count; i++ ) {
                avgViewImageData p = listobj[i];
                if( p != null ) {
                    int n = p.id;
                    if( m_subSprites[n] != null ) {
                        m_subSprites[n].updatePng2SpriteData( p, 0.5f, 0, binaryLoad.LoadType.Auto, ed );
                        m_subSprites[n].spriteRenderer.enabled = p.enable;
                        if( sk ) {
                            m_subSprites[n].setData2Color( p );
                        }
                        ls[n] = true;
                    }
                }
            }
            for( int i = 0; i < ls.Count; i++ ) {
                if( !ls[i] && m_subSprites[i] != null ) {
                    m_subSprites[i].spriteRenderer.sprite = null;
                    m_subSprites[i].spriteRenderer.enabled = false;
                }
            }
        }
        /// <summary>
        /// Always returns 10 entries in slot order. Only the transform is captured; a null slot
        /// yields a default entry with no transform set.
        /// </summary>
        public List<avgViewImageData> GetSprite() {
            List<avgViewImageData> imageData = new List<avgViewImageData>();
            for( int i = 0; i < 10; i++ ) {
                avgViewImageData add = new avgViewImageData();
                imageData.Add( add );
                if( m_Sprites[i] != null ) {
                    add.transform = new TransformSerializer( m_Sprites[i].transform );
                }
            }
            return imageData;
        }
        public List<avgViewImageData> GetSubSprite() {
            List<avgViewImageData> imageData = new List<avgViewImageData>();
            for( int i = 0; i < 10; i++ ) {
                avgViewImageData add = new avgViewImageData();
                imageData.Add( add );
                if( m_subSprites[i] != null ) {
                    add.transform = new TransformSerializer( m_subSprites[i].transform );
                }
            }
            return imageData;
        }
        override public void ResetControlComponents() {
            for( int i = 0; i < 10; i++ ) {
                m_Sprites[i] = null;
                m_subSprites[i] = null;
            }
            SetControlComponents();
        }
        override public void SetControlComponents() {
            for( int i = 0; i < 10; i++ ) {
                m_Sprites[i] = this.CheckComponents<AvgMoveHandler>( m_Sprites[i], "Sprite" + i );
                // The sub-sprite is looked up as a child of its main sprite, for example
                // Sprite3/subSprite3.
                m_subSprites[i] = this.CheckComponents<AvgMoveHandler>( m_subSprites[i], "Sprite" + i + "/subSprite" + i );
                // The pair is linked only when both objects were found.
                if( m_Sprites[i] != null && m_subSprites[i] != null ) {
                    m_Sprites[i].SetSpriteParent( m_subSprites[i] );
                }
            }
        }
    }
}
