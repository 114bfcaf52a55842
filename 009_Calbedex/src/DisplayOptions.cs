/// <summary>
/// Holds thirteen yes/no options and four text values, each behind a plain get/set pair with no
/// validation or side effects. Options one, two, twelve and thirteen start true, the other nine
/// flags start false, and the four texts start null. A new instance therefore carries those
/// defaults until a setter changes them.
/// </summary>
internal sealed class DisplayOptions
{
    private bool optionOne = true;
    private bool optionTwo = true;
    private bool optionThree;
    private bool optionFour;
    private bool optionFive;
    private bool optionSix;
    private bool optionSeven;
    private bool optionEight;
    private bool optionNine;
    private bool optionTen;
    private bool optionEleven;
    private string textOne;
    private string textTwo;
    private string textThree;
    private string textFour;
    private bool optionTwelve = true;
    private bool optionThirteen = true;

    public bool GetOptionOne() => optionOne;

    public void SetOptionOne(bool value) => optionOne = value;

    public bool GetOptionTwo() => optionTwo;

    public void SetOptionTwo(bool value) => optionTwo = value;

    public bool GetOptionThree() => optionThree;

    public void SetOptionThree(bool value) => optionThree = value;

    public bool GetOptionFour() => optionFour;

    public void SetOptionFour(bool value) => optionFour = value;

    public bool GetOptionFive() => optionFive;

    public void SetOptionFive(bool value) => optionFive = value;

    public bool GetOptionSix() => optionSix;

    public void SetOptionSix(bool value) => optionSix = value;

    public bool GetOptionSeven() => optionSeven;

    public void SetOptionSeven(bool value) => optionSeven = value;

    public bool GetOptionEight() => optionEight;

    public void SetOptionEight(bool value) => optionEight = value;

    public bool GetOptionNine() => optionNine;

    public void SetOptionNine(bool value) => optionNine = value;

    public bool GetOptionTen() => optionTen;

    public void SetOptionTen(bool value) => optionTen = value;

    public bool GetOptionEleven() => optionEleven;

    public void SetOptionEleven(bool value) => optionEleven = value;

    public string GetTextOne() => textOne;

    public void SetTextOne(string value) => textOne = value;

    public string GetTextTwo() => textTwo;

    public void SetTextTwo(string value) => textTwo = value;

    public string GetTextThree() => textThree;

    public void SetTextThree(string value) => textThree = value;

    public string GetTextFour() => textFour;

    public void SetTextFour(string value) => textFour = value;

    public bool GetOptionTwelve() => optionTwelve;

    public void SetOptionTwelve(bool value) => optionTwelve = value;

    public bool GetOptionThirteen() => optionThirteen;

    public void SetOptionThirteen(bool value) => optionThirteen = value;
}
