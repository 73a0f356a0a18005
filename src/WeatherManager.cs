/*
 * Shows one of four weather effect sets, each an array of GameObjects toggled active together. The
 * fourth set is rain or snow depending on the current town. A random set is chosen on Start and on
 * every SoftRestart event. SetNormalWeather and ReturnLastWeather switch to set 0 and back.
 */
using UnityEngine;

public class WeatherManager : MonoBehaviourEvent {

    public GameObject[] weather0;
    public GameObject[] weather1;
    public GameObject[] weather2;
    public GameObject[] rain;
    public GameObject[] snow;

    public int curWeather = 0;


    private GameObject[][] allWeather;

    private const int nWeather = 4;

    private int privWeather = 0;
    

    void Awake()
    {
        InitWeatherData();

        
        RegisterEvents(new KGBase[]
        {
            new KGEvent(Events.SoftRestart, SwitchWeather)
        });

    }

	void Start()
	{
        SwitchWeather();
    }

    void InitWeatherData()
    {
        allWeather = new GameObject[nWeather][];
        allWeather[0] = weather0;
        allWeather[1] = weather1;
        allWeather[2] = weather2;
        SetSnowOrRain();

    }

    void SetSnowOrRain()
    {
        int curTown = Storage.GetCurTownInd();

        if (curTown == (int)TownEnum.BEACH_FRONT || 
            curTown == (int)TownEnum.SKY_ISLANDS ||
            curTown == (int)TownEnum.IDLE_GAME ||
            curTown == (int)TownEnum.OTHERWORLD)
            allWeather[3] = rain;
        else
            allWeather[3] = snow;
    }

    public void SetNormalWeather()
    {
        // Calling this twice in a row saves 0 the second time, so ReturnLastWeather then stays on
        // set 0.
        privWeather = curWeather;
        SwitchWeather(0);
    }

    public void ReturnLastWeather()
    {
        SwitchWeather(privWeather);
    }

    void TurnOffAllWeather()
    {
        foreach (GameObject[] arr in allWeather)
        {
            foreach(GameObject go in arr)
            {
                go.SetActive(false);
            }
        }
    }

    void TurnOnWeather(int ind)
    {
        GameObject[] arr = allWeather[ind];
        foreach(GameObject go in arr)
        {
            go.SetActive(true);
        }
    }

    void SwitchWeather()
    {
        //Возвращаем 3 показа погоды или меняем на снег в зимнем городе
        int arrLenght = (Storage.isWeatherEnabled() && Storage.GetCurTownInd()!=2) ? nWeather : nWeather - 1;
        int curWeatherInd = UnityEngine.Random.Range(0, arrLenght);
        SwitchWeather(curWeatherInd);
    }

    void SwitchWeather(int weatherInd)
    {
        // The order matters: slot 3 still holds the previous rain or snow array here. That array
        // is switched off before SetSnowOrRain reassigns the slot for the current town.
        TurnOffAllWeather();
        SetSnowOrRain();
        TurnOnWeather(weatherInd);
        curWeather = weatherInd;
    }
}
