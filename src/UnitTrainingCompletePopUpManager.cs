using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitTrainingCompletePopUpManager : MonoBehaviour
{
    // 팝업 종료 버튼 이벤트
    private void ok()
    {
        // Assumes a town is registered and its interface was found; if either is null, this
        // throws.
        ServerData.townmanager.info.training();
        close();
    }

    // 팝업 닫기
    private void close()
    {
        Destroy(gameObject);
    }
}
