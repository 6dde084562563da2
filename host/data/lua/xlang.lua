-- The language module: init gets the language; get and getWord look a key up in the language data.
local xlang = { lang = "en_us" }

function xlang.init(lang)
    xlang.lang = lang
    print("xlang.init " .. lang)
end

function xlang.get(key)
    local ok, text = CS.pure.lang.XLang.TryFind(key)
    if ok then
        return text
    end
    return key
end

function xlang.getWord(key)
    return xlang.get(tostring(key))
end

return xlang
