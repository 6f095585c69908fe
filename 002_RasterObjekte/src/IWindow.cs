/// <summary>
/// A window the InputManager keeps on its stack: the top one gets the close request, the ones
/// below are paused while another window is open over them and resumed when it closes.
/// </summary>
public interface IWindow
{
    void Open();
    void CloseRequest();
    void Pause();
    void Resume();
    void RegionPressed(District pressedDistrict, Country informationReciever);
}
