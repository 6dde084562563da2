/*
 * An abstract PostFxBase subclass that adds no members of its own.
 */
namespace game.mono.screen {
  public abstract class PostFx_CatoonOutline_Dll : PostFxBase {
  }
}
