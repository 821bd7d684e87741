/*
 * Manages a scene backdrop made of a row of background sprite slots and four lights (point, left
 * spot, right spot and directional), each an AvgMoveHandler. Start binds every one through the
 * base class's child-path lookup, using the names BgSprite0, BgSprite1 and so on, plus Pointlight,
 * SpotlightL, SpotlightR and DirectLight. SetBGSprite loads each listed image into the slot
 * matching its id and hides every slot the list leaves out. The light setters copy position,
 * rotation, colour and intensity from serialized light data onto the chosen light.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AvgSystem {
    public enum SpotSide {
        Left,
        Right,
    };
    public class AvgBackStageHandler : ComponentsControlBase {
        /// <summary>
        /// Ten slots by default, but the serialized length is what SetControlComponents and
        /// SetBGSprite loop over, so resizing it in the inspector changes how many BgSprite
        /// children are looked up.
        /// </summary>
        [SerializeField]
        private AvgMoveHandler[] m_bgSprites = new AvgMoveHandler[10];
        public AvgMoveHandler Pointlight;
        public AvgMoveHandler SpotlightL;
        public AvgMoveHandler SpotlightR;
        public AvgMoveHandler DirectLight;
        public AvgMoveHandler[] bgSprites {
            get { return m_bgSprites; }
        }

        void Start() {
            SetControlComponents();
        }
        public void SetClear() {
            // Every slot must already be bound, since each one's renderer and transform are
            // touched.
            foreach( AvgMoveHandler sp in m_bgSprites ) {
                sp.spriteRenderer.enabled = false;
                sp.spriteRenderer.sprite = null;
                sp.transform.localPosition = Vector3.zero;
                sp.transform.localScale = Vector3.one;
                sp.transform.localEulerAngles = Vector3.zero;
            }
        }
        //背景画像（スキップ時は移動後の状態で置く）
        public void SetBGSprite( List<avgViewImageData> listobj, bool sk ) {
            // Marks the slots the list fills; ids must lie within the array. For example, ids 0
            // and 3 fill those two slots, and slots 1, 2 and 4 to 9 are emptied and hidden.
            bool[] ls = new bool[m_bgSprites.Length];
            foreach( avgViewImageData p in listobj ) {
                if( p != null ) {
                    m_bgSprites[p.id].updatePng2SpriteData( p, 0.5f, 0.5f, binaryLoad.LoadType.Auto, sk );
                    ls[p.id] = true;
                }
            }
            for( int i = 0; i < ls.Length; i++ ) {
                if( !ls[i] ) {
                    m_bgSprites[i].spriteRenderer.sprite = null;
                    m_bgSprites[i].spriteRenderer.enabled = false;
                }
            }
        }
        public void SetPointlight( LightSerializer d ) {
            setLight( Pointlight, d );
        }
        public void SetSpotlight( SpotSide s, LightSerializer d ) {
            // Any side other than Left selects the right spotlight.
            setLight( s == SpotSide.Left ? SpotlightL : SpotlightR, d );
        }
        public void SetDirectLight( LightSerializer d ) {
            setLight( DirectLight, d );
        }
        void setLight( AvgMoveHandler lt, LightSerializer d ) {
            // Position and rotation go to local transform values, so they are relative to this
            // object's parent.
            lt.transform.localPosition = d.transform.position.toVector3();
            lt.transform.localEulerAngles = d.transform.rotation.toVector3();
            lt.light.color = d.color.toColor();
            lt.light.intensity = d.intensity;
        }
        override public void ResetControlComponents() {
            for( int i = 0; i < m_bgSprites.Length; i++ ) {
                // Fields are nulled first because CheckComponents only searches for targets that
                // are still null.
                m_bgSprites[i] = null;
            }
            Pointlight = null;
            SpotlightL = null;
            SpotlightR = null;
            DirectLight = null;
            SetControlComponents();
        }
        override public void SetControlComponents() {
            for( int i = 0; i < m_bgSprites.Length; i++ ) {
                m_bgSprites[i] = CheckComponents<AvgMoveHandler>( m_bgSprites[i], "BgSprite" + i );
            }
            Pointlight = CheckComponents<AvgMoveHandler>( Pointlight, "Pointlight" );
            SpotlightL = CheckComponents<AvgMoveHandler>( SpotlightL, "SpotlightL" );
            SpotlightR = CheckComponents<AvgMoveHandler>( SpotlightR, "SpotlightR" );
            DirectLight = CheckComponents<AvgMoveHandler>( DirectLight, "DirectLight" );
        }
    }
}
