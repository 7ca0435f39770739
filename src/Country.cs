/*
 * Translates Japanese UI text into the language held in Lang, using a table keyed by the Japanese
 * string itself. Init reads Lang from the COMMON/CountryLanguage INI value while it is still None,
 * then rebuilds the table through SetInitWord. GetWord calls Init on its own when the table is
 * still empty. Each row holds six strings in the enum's order, Jp through Spanish, so the enum's
 * integer value is the column index. Japanese mode, the None setting and text missing from the
 * table all give the key back unchanged.
 */
using System.Collections.Generic;

namespace ORSM
{
    /// <summary>
    /// All state is static, so the chosen language and the table are shared by the whole process.
    /// </summary>
    public static class Country
    {
        /// <summary>
        /// Order matters: Jp through Spanish are 0 to 5 and line up with the six columns of the
        /// rows added in SetInitWord. None (6) has no column of its own, so GetWord maps it to Jp.
        /// </summary>
        public enum Language
        {
            Jp,
            Eng,
            Italian,
            Kor,
            Portuguese,
            Spanish,
            /// <summary>
            /// Marks a language not yet chosen; Init takes it as the signal to read the INI value.
            /// </summary>
            None
        }

        /// <summary>
        /// Public and settable, so code that assigns a language before Init keeps it, because Init
        /// then skips the INI read. It stays None until Init runs or something assigns it.
        /// </summary>
        public static Language Lang = Language.None;

        /// <summary>
        /// CountryLanguageの読取
        /// </summary>
        public static void Init()
        {
            // Only an unset language is loaded from the INI. An earlier assignment or an earlier
            // Init therefore wins, and later calls only rebuild the table.
            if (Lang == Language.None)
            {
                // The current value (None, 6) is passed as the default, so a missing INI entry
                // leaves the language None. The integer is cast straight to the enum, and GetWord
                // later uses it as a column index: 0 to 5 pick a language and 6 behaves like
                // Japanese.
                Lang=(Language)CmnProc.IniFile.ReadIntValue("COMMON", "CountryLanguage", (int)Lang, false);
            }

            // Runs on every call, even when Lang was already set, because GetWord treats a
            // non-empty table as the sign that Init has run.
            SetInitWord();
        }


        /// <summary>
        /// Maps each Japanese source string to its row of six translations. It starts empty, and
        /// GetWord uses that emptiness to decide to call Init.
        /// </summary>
        private static Dictionary<string, string[]> WordDic
        {
            get;
            set;
        } = new Dictionary<string, string[]>();

        /// <summary>
        /// Builds the whole table from literals each time Init calls it.
        /// </summary>
        private static void SetInitWord()
        {
            // Clearing first lets Init run more than once, since Dictionary.Add throws
            // ArgumentException for a key that is already present.
            WordDic.Clear();

            // Reused for every row. The dictionary keeps a reference to each new array, so
            // assigning a fresh array here does not change rows already added.
            string[] strA;

            // Each row lists Japanese, English, Italian, Korean, Portuguese and Spanish in that
            // order. Element 0 doubles as the key, so the Japanese text a caller passes must match
            // it character for character.
            strA = new[] { "戻る", "Previous", "ritorno", "뒤로", "retornar", "devolver" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "進む", "Forward", "Vai avanti", "앞으로", "Vá em frente", "Avanzar" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "上へ", "Up", "Su", "위로", "Acima", "Arriba" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "選択したファイルをリネーム", "Rename selected file", "Rinomina il file selezionato", "선택한 파일 이름 바꾸기", "Renomear o ficheiro selecionado", "Cambiar el nombre del archivo seleccionado" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "選択したファイルのリストテキストを作成", "Create list text for selected file", "Crea un elenco di testo dei file selezionati", "선택한 파일의 목록 텍스트 만들기", "Criar uma lista de texto dos ficheiros selecionados", "Crear un texto de lista de los archivos seleccionados" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "類似ファイルチェック", "Check similar files", "Controllo file simili", "유사한 파일 검사", "Verificação de ficheiro semelhante", "Comprobación de archivos similares" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "スライドショー", "Slideshow", "Presentazione", "슬라이드쇼", "Apresentação de diapositivos", "Presentación de diapositivas" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "何でも単位変換", "Convert any unit", "Converti qualsiasi unità", "무엇이든 단위 변환", "Converter qualquer unidade", "Convertir cualquier unidad" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "ランチャー", "Launcher", "Lanciatore", "런처", "Lançador", "Lanzacohetes" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "クイックランチャー", "Quick launcher", "Avvio rapido", "퀵런처", "Iniciador rápido", "Lanzador rápido" };
            WordDic.Add(strA[0], strA);

            

            
            // The key has no trailing space. The later row keyed "設定 " is a different key, and
            // both map to "Settings" in English.
            strA = new[] { "設定", "Settings", "collocamento", "설정", "contexto", "configuración" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "タブを追加", "Add tab", "Aggiungi scheda", "탭 추가", "Adicionar separador", "Añadir pestaña" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "編集", "Edit", "modificare", "편집", "editar", "editar" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "削除", "Delete", "eliminare", "삭제", "apagar", "borrar" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "このタブを非表示にする", "Hide this tab", "Nascondi questa scheda", "이 탭 숨기기", "Ocultar este separador", "Ocultar esta pestaña" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "タブ一覧", "Tab list", "Elenco schede", "탭 목록", "Lista de separadores", "Lista de pestañas" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "エクスプローラーで開く", "Open in Explorer", "Apri con Explorer", "탐색기에서 열기", "Abrir com o Explorer", "Abrir con el explorador" };
            WordDic.Add(strA[0], strA);

            // Every column holds the same full-width plus sign, so any language gets it back
            // unchanged. Having a row still keeps GetWord from logging it as missing.
            strA = new[] { "＋", "＋", "＋", "＋", "＋", "＋" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "新しいタブで開く", "Open in new tab", "Apri in una nuova scheda", "새 탭에서 열기", "Abrir em novo separador", "Abrir en nueva pestaña" };
            WordDic.Add(strA[0], strA);

            // The shortcut hint in parentheses is part of the key. A caller passing just the word
            // without "(Ctrl+X)" finds no row and gets the Japanese text back.
            strA = new[] { "切り取り(Ctrl+X)", "Cut (Ctrl+X)", "Taglia (Ctrl+X)", "잘라내기(Ctrl+X)", "Cortar (Ctrl+X)", "Cortar (Ctrl+X)" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コピー(Ctrl+C)", "Copy (Ctrl+C)", "Copia (Ctrl+C)", "복사(Ctrl+C)", "Copiar (Ctrl+C)", "Copiar (Ctrl+C)" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "貼り付け(Ctrl+V)", "Paste (Ctrl+V)", "Incolla (Ctrl+V)", "붙여넣기(Ctrl+V)", "Colar (Ctrl+V)", "Pegar (Ctrl+V)" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "編集(F2)", "Edit (F2)", "Modifica (F2)", "편집(F2)", "Editar (F2)", "Editar (F2)" };
            WordDic.Add(strA[0], strA);

            // The trailing ">" is part of the key and is kept in every translation as well.
            strA = new[] { "新規作成>", "New>", "Crea nuovo>", "새로 만들기>", "Criar novo>", "Crear nuevo>" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "フォルダ", "Folder", "cartella", "폴더", "pasta", "carpeta" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "テキストファイル", "Text file", "File di testo", "텍스트 파일", "Ficheiro de texto", "Archivo de texto" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "ファイルの場所を開く", "Open file location", "Apri posizione file", "파일 위치 열기", "Abrir local do ficheiro", "Abrir ubicación del archivo" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "ランチャーに追加", "Add to launcher", "Aggiungi al launcher", "런처에 추가", "Adicionar ao iniciador", "Añadir al lanzador" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "プロパティ", "Properties", "Proprietà", "속성", "Propriedades", "Propiedades" };
            WordDic.Add(strA[0], strA);


            strA = new[] { "ショートカットキー起動モードの切替", "Switch shortcut key launch mode", "Cambio della modalità di attivazione del tasto di scelta rapida", "단축키 시작 모드 전환", "Alternar o modo de ativação da tecla de atalho", "Cambiar el modo de activación de la tecla de acceso directo" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンドランチャーモードの切替", "Switch command launcher mode", "Attiva/disattiva la modalità di avvio dei comandi", "명령 런처 모드 전환", "Alternar o modo de iniciador de comando", "Activar o desactivar el modo de iniciador de comandos" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "サムネイル表示の切替", "Switch thumbnail display", "Attiva/disattiva visualizzazione miniature", "썸네일 표시 전환", "Alternar a apresentação de miniaturas", "Activar o desactivar la visualización de miniaturas" };
            WordDic.Add(strA[0], strA);

            // From here the keys end in one trailing space. Keys compare exactly, so "設定 " and
            // "設定" are separate entries, and each spelling translates only because its own row
            // exists.
            strA = new[] { "設定 ", "Settings", "collocamento", "설정", "contexto", "configuración" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "基本 ", "Basic", "Di base", "기본", "Básico", "Básico" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "起動時にバージョンチェックを行う ", "Check version at startup", "Controllare la versione all'avvio", "시작시 버전 확인", "Verifique a versão no arranque", "Comprobar la versión al iniciar" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "多重起動を許可する ", "Allow multiple startups", "Consenti più istanze", "다중 시작 허용", "Permitir múltiplas instâncias", "Permitir múltiples instancias" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "F1キーで操作説明を表示しない ", "Do not display operation instructions with F1 key", "Non visualizzare le istruzioni con il tasto F1", "F1 키로 조작 설명을 표시하지 않음", "Não apresentar instruções com a tecla F1", "No mostrar instrucciones con la tecla F1" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "バージョン情報 ", "Version information", "Informazioni sulla versione", "버전 정보", "Informações da versão", "Información de la versión" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "ショートカットキー設定 ", "Shortcut key settings", "Impostazioni dei tasti di scelta rapida", "단축키 설정", "Definições de teclas de atalho", "Configuración de teclas de acceso directo" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "インストールフォルダを開く ", "Open installation folder", "Aprire la cartella di installazione", "설치 폴더 열기", "Abra a pasta de instalação", "Abra la carpeta de instalación" };
            WordDic.Add(strA[0], strA);

            // This key differs from the unspaced "スライドショー" row near the top only by the trailing
            // space. The two Korean columns differ ("슬라이드 쇼" here, "슬라이드쇼" there), so the spelling
            // a caller uses changes the Korean output.
            strA = new[] { "スライドショー ", "Slideshow", "Presentazione", "슬라이드 쇼", "Apresentação de diapositivos", "Presentación de diapositivas" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "自動更新時の切替時間 ", "Switching time during automatic update", "Tempo di commutazione dell'aggiornamento automatico", "자동 갱신시의 전환 시간", "Tempo de troca de atualização automática", "Hora de cambio de actualización automática" };
            WordDic.Add(strA[0], strA);

            // The key has a full-width space after ミリ秒, so a caller using an ordinary space misses
            // this row. The Portuguese and Spanish columns hold only the word for milliseconds.
            strA = new[] { "ミリ秒　(1000ミリ秒 = 1秒) ", "Milliseconds (1000ms = 1 second)", "Millisecondi (1000 ms = 1 secondo)", "밀리초(1000밀리초 = 1초)", "Milissegundos", "Milisegundos" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "秒 ", "Seconds", "Secondi", "초", "Segundos", "Segundos" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "拡大縮小を維持する ", "Maintain zoom", "Mantenere la scalabilità", "스케일링 유지", "Manter a escala", "Mantener la escala" };
            WordDic.Add(strA[0], strA);

            // Spaced twin of the launcher row near the top, with the same text in every column.
            strA = new[] { "ランチャー ", "Launcher", "Lanciatore", "런처", "Lançador", "Lanzacohetes" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "マウスポインタの画面隅移動でランチャー表示 ", "Display launcher by moving mouse pointer to corner of screen", "Visualizza il launcher spostando il puntatore del mouse nell'angolo dello schermo", "마우스 포인터의 화면 모서리 이동으로 런처 표시", "Exibir iniciador movendo o ponteiro do rato para o canto do ecrã", "Muestra el iniciador moviendo el puntero del mouse hacia la esquina de la pantalla" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "マウス左ボタンの長押しでランチャー表示 ", "Display launcher by pressing and holding left mouse button", "Tieni premuto il tasto sinistro del mouse per visualizzare il launcher", "마우스 왼쪽 버튼을 길게 눌러 런처 표시", "Mantenha pressionado o botão esquerdo do rato para exibir o iniciador", "Mantenga presionado el botón izquierdo del mouse para mostrar el iniciador" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "マウス右ボタンの長押しでクイックランチャー表示 ", "Display quick launcher by pressing and holding right mouse button", "Tieni premuto il tasto destro del mouse per visualizzare il launcher rapido", "마우스 오른쪽 버튼을 길게 눌러 빠른 실행기 표시", "Mantenha pressionado o botão direito do rato para exibir o iniciador rápido", "Mantenga presionado el botón derecho del mouse para mostrar el iniciador rápido" };
            WordDic.Add(strA[0], strA);

            // The long run of spaces inside the key is part of it and must be reproduced exactly
            // by the caller for the lookup to succeed.
            strA = new[] { "長押し時間                      ミリ秒 (1000ミリ秒 = 1秒) ", "Long press time milliseconds (1000ms = 1 second)", "Durata della pressione lunga in millisecondi (1000 ms = 1 secondo)", "길게 누름 시간 밀리초 (1000 밀리초 = 1초)", "Tempo de pressão longa", "Tiempo de pulsación largo" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "同時にShiftキーの押下を必要とする ", "Requires Shift key to be pressed at the same time", "Richiede la pressione simultanea del tasto Maiusc", "동시에 Shift 키 누름 필요", "Requer o pressionamento simultâneo da tecla Shift", "Requiere presionar simultáneamente la tecla Shift" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "同時にCtrlキーの押下を必要とする ", "Requires Ctrl key to be pressed at the same time", "Richiede la pressione simultanea del tasto Ctrl", "동시에 Ctrl 키 누름 필요", "Requer o pressionamento simultâneo da tecla Ctrl", "Requiere presionar simultáneamente la tecla Ctrl" };
            WordDic.Add(strA[0], strA);

            // Hint text is stored like any label, so it is translated only when passed in with the
            // same trailing space.
            strA = new[] { "チェックなしでより高速で起動します ", "Starts faster without checking", "Non selezionato per un avvio più rapido", "체크 없이 더 빨리 시작", "Desmarcado para arranque mais rápido", "Sin marcar para un inicio más rápido" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "アイテム起動でランチャー終了 ", "Exit launcher when item is launched", "L'attivazione di un elemento termina il launcher", "아이템 기동으로 런처 종료", "A ativação de um item termina o iniciador", "Al activar un elemento se finaliza el iniciador." };
            WordDic.Add(strA[0], strA);

            strA = new[] { "アイテム起動でクイックランチャー終了 ", "Exit quick launcher when item is launched", "Il lancio rapido termina quando l'oggetto viene attivato", "아이템 기동으로 퀵 런처 종료", "O iniciador rápido termina quando o item é ativado", "El iniciador rápido finaliza cuando se activa el elemento" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "[ESC]キーでランチャー終了 ", "Exit launcher with [ESC] key", "Tasto [ESC] per uscire dal launcher", "[ESC] 키로 런처 종료", "Tecla [ESC] para sair do iniciador", "Tecla [ESC] para salir del lanzador" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "[ESC]キーでクイックランチャー終了 ", "Exit quick launcher with [ESC] key", "Tasto [ESC] per uscire da Avvio rapido", "[ESC] 키로 빠른 실행기 종료", "Tecla [ESC] para sair do Quick Launch", "Tecla [ESC] para salir del inicio rápido" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンドを表示する ", "Show commands", "Mostra comandi", "명령 표시", "Mostrar comandos", "Mostrar comandos" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンド起動時に確認画面を表示する ", "Display confirmation screen when command is launched", "Visualizza una schermata di conferma all'avvio di un comando", "명령 시작 시 확인 화면 표시", "Apresentar um ecrã de confirmação ao iniciar um comando", "Mostrar una pantalla de confirmación al iniciar un comando" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンド表示の消滅時間 ", "Command display disappearance time", "Comando visualizzazione tempo di scomparsa", "명령 표시의 소멸 시간", "Tempo de desaparecimento da apresentação do comando", "Tiempo de desaparición de la pantalla del comando" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンドの文字サイズ ", "Command text size", "Dimensione del testo del comando", "명령의 문자 크기", "Tamanho do texto do comando", "Tamaño del texto del comando" };
            WordDic.Add(strA[0], strA);
            
            // Last of the trailing-space rows; the unspaced rows that follow have the same
            // translations.
            strA = new[] { "キャンセル ", "Cancel", "cancellare", "취소", "cancelar", "Cancelar" };
            WordDic.Add(strA[0], strA);

            // Unspaced counterparts of the rows above start here. Each adds a second key for the
            // same text. Adding a key that already exists would make Add throw, which leaves the
            // table half built and lets the exception escape Init.
            strA = new[] { "基本", "Basic", "Di base", "기본", "Básico", "Básico" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "起動時にバージョンチェックを行う", "Check version at startup", "Controllare la versione all'avvio", "시작시 버전 확인", "Verifique a versão no arranque", "Comprobar la versión al iniciar" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "多重起動を許可する", "Allow multiple startups", "Consenti più istanze", "다중 시작 허용", "Permitir múltiplas instâncias", "Permitir múltiples instancias" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "F1キーで操作説明を表示しない", "Do not display operation instructions with F1 key", "Non visualizzare le istruzioni con il tasto F1", "F1 키로 조작 설명을 표시하지 않음", "Não apresentar instruções com a tecla F1", "No mostrar instrucciones con la tecla F1" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "バージョン情報", "Version information", "Informazioni sulla versione", "버전 정보", "Informações da versão", "Información de la versión" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "ショートカットキー設定", "Shortcut key settings", "Impostazioni dei tasti di scelta rapida", "단축키 설정", "Definições de teclas de atalho", "Configuración de teclas de acceso directo" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "インストールフォルダを開く", "Open installation folder", "Aprire la cartella di installazione", "설치 폴더 열기", "Abra a pasta de instalação", "Abra la carpeta de instalación" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "自動更新時の切替時間", "Switching time during automatic update", "Tempo di commutazione dell'aggiornamento automatico", "자동 갱신시의 전환 시간", "Tempo de troca de atualização automática", "Hora de cambio de actualización automática" };
            WordDic.Add(strA[0], strA);

            // Like its spaced twin, this key contains a full-width space, so only the trailing
            // space tells the two rows apart.
            strA = new[] { "ミリ秒　(1000ミリ秒 = 1秒)", "Milliseconds (1000ms = 1 second)", "Millisecondi (1000 ms = 1 secondo)", "밀리초(1000밀리초 = 1초)", "Milissegundos", "Milisegundos" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "秒", "Seconds", "Secondi", "초", "Segundos", "Segundos" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "拡大縮小を維持する", "Maintain zoom", "Mantenere la scalabilità", "스케일링 유지", "Manter a escala", "Mantener la escala" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "マウスポインタの画面隅移動でランチャー表示", "Display launcher by moving mouse pointer to corner of screen", "Visualizza il launcher spostando il puntatore del mouse nell'angolo dello schermo", "마우스 포인터의 화면 모서리 이동으로 런처 표시", "Exibir iniciador movendo o ponteiro do rato para o canto do ecrã", "Muestra el iniciador moviendo el puntero del mouse hacia la esquina de la pantalla" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "マウス左ボタンの長押しでランチャー表示", "Display launcher by pressing and holding left mouse button", "Tieni premuto il tasto sinistro del mouse per visualizzare il launcher", "마우스 왼쪽 버튼을 길게 눌러 런처 표시", "Mantenha pressionado o botão esquerdo do rato para exibir o iniciador", "Mantenga presionado el botón izquierdo del mouse para mostrar el iniciador" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "マウス右ボタンの長押しでクイックランチャー表示", "Display quick launcher by pressing and holding right mouse button", "Tieni premuto il tasto destro del mouse per visualizzare il launcher rapido", "마우스 오른쪽 버튼을 길게 눌러 빠른 실행기 표시", "Mantenha pressionado o botão direito do rato para exibir o iniciador rápido", "Mantenga presionado el botón derecho del mouse para mostrar el iniciador rápido" };
            WordDic.Add(strA[0], strA);

            // The inner run of spaces matches the spaced twin above; only the end of the key
            // differs.
            strA = new[] { "長押し時間                      ミリ秒 (1000ミリ秒 = 1秒)", "Long press time milliseconds (1000ms = 1 second)", "Durata della pressione lunga in millisecondi (1000 ms = 1 secondo)", "길게 누름 시간 밀리초 (1000 밀리초 = 1초)", "Tempo de pressão longa", "Tiempo de pulsación largo" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "同時にShiftキーの押下を必要とする", "Requires Shift key to be pressed at the same time", "Richiede la pressione simultanea del tasto Maiusc", "동시에 Shift 키 누름 필요", "Requer o pressionamento simultâneo da tecla Shift", "Requiere presionar simultáneamente la tecla Shift" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "同時にCtrlキーの押下を必要とする", "Requires Ctrl key to be pressed at the same time", "Richiede la pressione simultanea del tasto Ctrl", "동시에 Ctrl 키 누름 필요", "Requer o pressionamento simultâneo da tecla Ctrl", "Requiere presionar simultáneamente la tecla Ctrl" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "チェックなしでより高速で起動します", "Starts faster without checking", "Non selezionato per un avvio più rapido", "체크 없이 더 빨리 시작", "Desmarcado para arranque mais rápido", "Sin marcar para un inicio más rápido" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "アイテム起動でランチャー終了", "Exit launcher when item is launched", "L'attivazione di un elemento termina il launcher", "아이템 기동으로 런처 종료", "A ativação de um item termina o iniciador", "Al activar un elemento se finaliza el iniciador." };
            WordDic.Add(strA[0], strA);

            strA = new[] { "アイテム起動でクイックランチャー終了", "Exit quick launcher when item is launched", "Il lancio rapido termina quando l'oggetto viene attivato", "아이템 기동으로 퀵 런처 종료", "O iniciador rápido termina quando o item é ativado", "El iniciador rápido finaliza cuando se activa el elemento" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "[ESC]キーでランチャー終了", "Exit launcher with [ESC] key", "Tasto [ESC] per uscire dal launcher", "[ESC] 키로 런처 종료", "Tecla [ESC] para sair do iniciador", "Tecla [ESC] para salir del lanzador" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "[ESC]キーでクイックランチャー終了", "Exit quick launcher with [ESC] key", "Tasto [ESC] per uscire da Avvio rapido", "[ESC] 키로 빠른 실행기 종료", "Tecla [ESC] para sair do Quick Launch", "Tecla [ESC] para salir del inicio rápido" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンドを表示する", "Show commands", "Mostra comandi", "명령 표시", "Mostrar comandos", "Mostrar comandos" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンド起動時に確認画面を表示する", "Display confirmation screen when command is launched", "Visualizza una schermata di conferma all'avvio di un comando", "명령 시작 시 확인 화면 표시", "Apresentar um ecrã de confirmação ao iniciar um comando", "Mostrar una pantalla de confirmación al iniciar un comando" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンド表示の消滅時間", "Command display disappearance time", "Comando visualizzazione tempo di scomparsa", "명령 표시의 소멸 시간", "Tempo de desaparecimento da apresentação do comando", "Tiempo de desaparición de la pantalla del comando" };
            WordDic.Add(strA[0], strA);

            strA = new[] { "コマンドの文字サイズ", "Command text size", "Dimensione del testo del comando", "명령의 문자 크기", "Tamanho do texto do comando", "Tamaño del texto del comando" };
            WordDic.Add(strA[0], strA);

            // Last row. With Lang = Eng (column 1), "キャンセル" becomes "Cancel".
            strA = new[] { "キャンセル", "Cancel", "cancellare", "취소", "cancelar", "Cancelar" };
            WordDic.Add(strA[0], strA);

        }

        /// <summary>
        /// 訳語
        /// </summary>
        /// <param name="key">「基本」</param>
        /// <returns>訳語</returns>
        public static string GetWord(string key)
        {
            // The table is empty before the first Init, so the first call also reads the language
            // from the INI file.
            if (WordDic.Count==0) Init();
            // Japanese needs no lookup. The key is returned even when it has no row, so nothing is
            // logged in this mode.
            if (Lang == Language.Jp) return key;

            string[] strA;
            // TryGetValue leaves strA null when the key is absent, and the check below relies on
            // that. A null key makes TryGetValue throw ArgumentNullException.
            WordDic.TryGetValue(key, out strA);
            if (strA == null)
            {
                // Unknown text is logged with the key and then shown untranslated rather than
                // failing. A new UI string without a row still displays, in Japanese.
                Utilities.Logger.LogWriteByFileName(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "Not in the dictionary:({0})", new object[] { key });
                return key;
            }

            // None falls back to column 0, which equals the key. Example: Lang = Kor gives i = 3,
            // so GetWord("設定") returns "설정". Lang = Eng with key "基本 " gives i = 1 and returns
            // "Basic".
            int i = (int)((Lang == Language.None) ? Language.Jp : Lang);
            // Each row has six entries, so any i from 0 to 5 picks a column in range.
            return strA[i];
        }




    }
}
