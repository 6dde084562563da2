-- Driven every frame by LuaTicker: updateNow gets the time; time and bias are the server clock.
local GameTicker = { now = 0, time = 0, bias = 0 }

function GameTicker.updateNow(now)
    GameTicker.now = now
end

return GameTicker
