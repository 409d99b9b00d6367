/*
 * Answers only Login, at once and with success, through the response handler; other actions do
 * nothing.
 */
using UnityEngine;


public class PelvoNoPlugInEditor : PelvoNoPluginBase
{
    public override void request(PelvoNoAction cmd, string param)
    {
        switch (cmd)
        {
            case PelvoNoAction.Login:
                PelvoNoResponseHandler.Instance.onPelvoNoResonseComplete("Editor Sucess");
                break;
        }
    }
}
