/// <summary>
/// Defines a method that may be used to handle config updates
/// </summary>
/// <param name="config">The config object</param>
public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
