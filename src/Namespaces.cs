// 파일들이 using 으로 부르는 네임스페이스 (안에 든 타입은 없다)
namespace UnityExtension { }
namespace Soul { }
namespace MENU_LIST { }
namespace GameDataInfo { }
namespace Data { }
