using RemoteConfig.Extras;
