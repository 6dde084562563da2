/*
 * On enable, attaches logging handlers to the assigned RichText and UIButton, if they are set. The
 * RichText handler logs the clicked name and data, and the UIButton handler logs the name.
 */
using mono.ui.elements;
using mono.ui.controls;
using UnityEngine;
using UnityEngine.EventSystems;

namespace mono.test {
    public class Test_RichTextClicker : UIBehaviour {
        public RichText text;

        public UIButton button;

        protected override void OnEnable() {
            if ( text ) {
                text.AddListener( on_click );
            }

            if ( button ) {
                button.AddListener( on_button_click );
            }
        }

        /// <summary>
        /// Logs the name and data strings exactly as the RichText passes them.
        /// </summary>
        void on_click( string n, string d ) {
            Debug.Log( $"{this}, click : {n}, data: {d}" );
        }

        void on_button_click( string n ) {
            Debug.Log( $"{this}, click : {n}" );
        }
    }
}
