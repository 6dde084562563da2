-- The server settings; LuaManager sets mode (pure.net.ServerMode) before Main runs.
return { mode = 0 }
