/*
 * Gives integer UI event codes numbered 1 to 6, from Changed to Complete. No code is 0, and
 * Changed is 1.
 */
using UnityEngine;

namespace pure.ui {
    public static class UIEventType {
        //定义了一系列UI的事件类型.
        public const int Changed = 1;
        public const int Click = 2;
        public const int Drag = 3;
        public const int Drop = 4;
        public const int ListClick = 5;
        public const int Complete = 6;

    }
}
