using pure.scene.asset;

namespace mono.fbx
{
    ///tag:: audio
    /// <summary>
    /// 自毁模式的AudioSource,在unity的Audio消息下可以播放音效,配合AudioClip用于资源打包
    /// 虽然之前写过辅助的脚本(AudioOperate),但是有些工具会去掉发生的对象的脚本,造成无法运行
    /// </summary>
    public class FxAudio : FxAudio_Dll
    {
    }
}
