-- Builds the game's data tables at login; this data set has none.
local DataInitor = {}

function DataInitor.init()
    print("DataInitor.init")
end

return DataInitor
