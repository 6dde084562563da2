-- The entry module: LuaManager.Start calls main() once the Lua state is up.
local Main = {}

local function version()
    return tostring(CS.game.entry.GameHotConst.current.version)
end

function Main.main()
    print("Main.main: version " .. version() .. ", server mode " .. tostring(require("xserver").mode))
    CS.pure.native.NativeManager.AddHandler("startLogin", function(reply)
        print("Main: startLogin, version " .. version())
    end)
end

return Main
