namespace game.ai.firefx {
}
