/*
 * Shows one line of dialog in either the character panel or the table panel. DoDialog hides and
 * clears both panels, then slides the chosen one in while fading it up. TypeSentence types the
 * text, holds it, slides the panel out and then invokes the optional callback, which callers use
 * to chain later steps.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using GGJ21.Game.UI;

public class PanelDialog : PanelTransitions
{
    public Text tableText;
    public Text characterText;
    public Image tableDialogBack;
    public Image characterDialogBack;
    public CanvasGroup tableDialog;
    public CanvasGroup characterDialog;

    public void DoDialog(bool isCharacterView, string dialog, System.Action finishDialog = null)
    {
        tableDialog.alpha = 0;
        characterDialog.alpha = 0;
        tableText.text = "";
        characterText.text = "";
        // The character panel rises from y = -500 to -400; the table panel mirrors this, dropping
        // from 500 to 400, both over 0.4 s.
        if (isCharacterView)
        {
            characterDialog.transform.localPosition = new Vector3(characterDialog.transform.localPosition.x, -500,
                characterDialog.transform.localPosition.z);
            characterDialog.DOFade(1, 0.4f).SetEase(Ease.OutFlash);
            characterDialog.transform.DOLocalMoveY(-400, 0.4f).SetEase(Ease.OutSine);
        }
        else
        {
            tableDialog.transform.localPosition = new Vector3(tableDialog.transform.localPosition.x, 500,
                tableDialog.transform.localPosition.z);
            tableDialog.DOFade(1, 0.4f).SetEase(Ease.OutFlash);
            tableDialog.transform.DOLocalMoveY(400, 0.4f).SetEase(Ease.OutSine);
        }

        StartCoroutine(TypeSentence(isCharacterView, dialog, finishDialog));
    }

    IEnumerator TypeSentence(bool isCharacterView, string dialog, System.Action finishDialog)
    {
        yield return new WaitForSeconds(1);

        var textToWrite = isCharacterView ? characterText : tableText;

        foreach (char letter in dialog.ToCharArray())
        {
            textToWrite.text += letter.ToString();
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1);

        if (isCharacterView)
        {
            characterDialog.DOFade(0, 0.4f).SetEase(Ease.OutFlash);
            characterDialog.transform.DOLocalMoveY(-500, 0.4f).SetEase(Ease.OutSine);
        }
        else
        {
            tableDialog.DOFade(0, 0.4f).SetEase(Ease.OutFlash);
            tableDialog.transform.DOLocalMoveY(500, 0.4f).SetEase(Ease.OutSine);
        }

        yield return new WaitForSeconds(1);

        // The callback runs only after the panel has faded out; a null callback is skipped.
        finishDialog?.Invoke();
    }
}
