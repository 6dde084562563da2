/*
 * Contracts for panel mediators. IChildControl shows, hides and adds child mediators;
 * IChildSelector adds a selected index, and IChildStack adds a push. IMediatorComponent receives a
 * mediator's lifecycle callbacks with fade phases, plus a coroutine Call fed by a Lua table.
 */
using System.Collections;
using XLua;

namespace game.mediator.interfaces {

    public interface IChildControl {
        void Show(object obj);
        void Hide(object obj);

        void AddChild(MediatorCore child);

        void InitClosure();


        void OnDestroy();
        string name { get; }
    }
    public interface IChildSelector : IChildControl {
        int selectedIndex { get; set; }
    }
    public interface IChildStack : IChildControl {

        void Push(MediatorCore child);
    }

    public interface IMediatorComponent {
        void OnShow(object obj, object position, enums.ShowHidePhase phase);
        void OnHide(object obj, enums.ShowHidePhase phase);

        void OnInit();

        void OnDestroy();
        void OnPause();
        void OnResume();

        void OnVisibleChange(bool val);
        IEnumerator Call(LuaTable data);
    }

}
