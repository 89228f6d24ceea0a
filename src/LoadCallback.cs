// Called by NetLoad.LoadData with the loaded bytes (null on error) and the caller's param.
public delegate void LoadCallback(object retValue, object param);
