using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IViewNavigator
{
    void NavigateTo(IViewHost view);
    void GoBack();
}
