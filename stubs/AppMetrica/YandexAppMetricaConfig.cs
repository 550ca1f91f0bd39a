// Stand-in for the AppMetrica (Yandex) SDK: YandexAppMetricaConfig, named by src/ConfigUpdateHandler.cs (nothing reads it).
public class YandexAppMetricaConfig
{
}
