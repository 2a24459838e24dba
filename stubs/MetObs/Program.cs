// Stands in for the MetObs observation API: start it with --urls http://127.0.0.1:<port>.
await MetObs.MetObsServer.Create(args).RunAsync();
