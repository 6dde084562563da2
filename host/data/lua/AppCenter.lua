-- Holds what the app sets: sdkInfo and configInfo (NativeManager.SetAppProperty).
return {}
