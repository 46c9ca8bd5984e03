/*
 * Builds a lookup table whose keys are uppercase source strings, mostly Spanish, and whose values
 * are that text in the language passed to SetLanguage. The table lives in the shared static field
 * stringList. The English and Portuguese tables are JSON text assets under the Lang resource path;
 * ReadFromFIle reads them and Newtonsoft.Json parses them. The French and Chinese tables are
 * filled entry by entry in code, while Spanish, Hindi and every other language get an empty table.
 * Each SetLanguage call first puts a fresh dictionary in place and then lets at most one branch
 * fill it, so the table reflects only the latest call and must be read after it, by exact key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A static holder with no instances. Everything it knows lives in the public stringList field, so
/// one table is shared by every caller in the process. Because the field is public and mutable, any
/// code may read, replace or add to it between SetLanguage calls.
/// </summary>
public static class LanguageDictionary 
{
    /// <summary>
    /// Returns the full text of a TextAsset loaded with Unity's Resources.Load from the Lang
    /// folder. When the requested name is not found, it returns the text of the lang_English asset
    /// instead. It is the only file-based source of data here: SetLanguage calls it for the English
    /// and Portuguese tables and hands the returned string straight to the JSON parser.
    /// </summary>
    private static string ReadFromFIle(string fileName){
        // Resources paths are relative to a Resources folder and leave out the file extension, so
        // fileName must be the bare asset name; for example "lang_por" becomes the path
        // "Lang/lang_por". Resources.Load returns null rather than throwing when no TextAsset
        // exists at that path, and the check below relies on that.
        TextAsset text = Resources.Load<TextAsset>("Lang/"+fileName);
        // A null result means no TextAsset of that name could be found. Treating this as "use the
        // default" keeps a missing language file from stopping SetLanguage.
        if(text == null)
        {
            // The fallback path is fixed, so lang_English is the substitute for every missing
            // name, whether lang_eng or lang_por. The caller cannot tell from the returned string
            // whether its own file or the fallback was read.
            text = Resources.Load<TextAsset>("Lang/lang_English");
        }

        // If both loads return null, text is still null here and reading .text throws a
        // NullReferenceException, so at least one of the two assets must exist for a file-based
        // language to load. An asset that exists but holds no characters returns "", and
        // SetLanguage checks for that before parsing.
        return text.text;
    }

    /// <summary>
    /// The current translation table: each key is a source string and its value is the translated
    /// text. It starts empty, so lookups made before the first SetLanguage call find nothing.
    /// SetLanguage assigns a new Dictionary instance rather than clearing this one, so code that
    /// kept a reference to an older instance goes on reading the old table. The default string
    /// comparer is used, which makes lookups exact and case-sensitive: "ALTO" and "ALTO:" are
    /// different keys.
    /// </summary>
    public static Dictionary<string, string> stringList = new Dictionary<string, string>();
    /// <summary>
    /// Rebuilds stringList for one SystemLanguage value. The five if blocks test disjoint sets of
    /// enum values: English; Spanish or Hindi; Portuguese; French; Chinese or ChineseSimplified. So
    /// at most one of them runs, even though they are not chained with else. Any value outside
    /// those sets, such as ChineseTraditional or German, keeps the empty table created first. The
    /// method returns nothing, so callers see the result only through stringList.
    /// </summary>
    public static void SetLanguage(SystemLanguage lang)
	{
        // Replaces the previous table before any branch runs. This gives unmatched languages an
        // empty table instead of leftovers from an earlier call. Without it, switching from French
        // to German would keep the French entries in place.
        stringList = new Dictionary<string, string>();
		if (lang == SystemLanguage.English)
		{
            // Each branch also assigns its own fresh dictionary. For English, this empty instance
            // is what remains if the asset text is empty or parsing throws.
            stringList = new Dictionary<string, string>();
            // Loads the English table from the asset named lang_eng. If that asset is absent,
            // ReadFromFIle substitutes lang_English, so this branch parses whichever of the two
            // exists.
            string m_Strings = ReadFromFIle("lang_eng");
            // Empty asset text is kept away from the deserializer, and the branch ends with an
            // empty table instead. Text made only of whitespace is not equal to "" and still
            // reaches the parser.
            if (m_Strings != "")
            {
                // The asset must hold one JSON object with string values. Each property name
                // becomes a key and its value the translation, so an object with a property
                // "GUARDAR" makes stringList["GUARDAR"] return that property's string. Malformed
                // JSON makes JsonConvert throw. The exception leaves SetLanguage with stringList
                // still holding the empty dictionary assigned at the top of this branch.
                stringList = JsonConvert.DeserializeObject<Dictionary<string, string>>(m_Strings);
            }
            else
            {
                // Keeps stringList non-null for an empty file, so later lookups simply miss
                // instead of failing on a null table.
                stringList = new Dictionary<string, string>();
            }
		}

        // Spanish and Hindi have no table of their own and keep an empty dictionary, the same
        // content the reset at the top produced. Listing them here gives the same outcome as any
        // unmatched language.
        if (lang == SystemLanguage.Spanish || lang == SystemLanguage.Hindi)
        {
            stringList = new Dictionary<string, string>();
        }

		// Portuguese goes through the same load, empty-check and parse steps as English, using the
		// asset name lang_por.
		if (lang == SystemLanguage.Portuguese)
		{
            stringList = new Dictionary<string, string>();
            // If lang_por is missing, ReadFromFIle reads lang_English instead, and the Portuguese
            // setting ends up with the English table.
            string m_Strings = ReadFromFIle("lang_por");
            // As with English, empty text skips parsing and the branch keeps an empty dictionary.
            if (m_Strings != "")
            {
                // A parse failure throws out of SetLanguage with this branch's empty dictionary
                // left in stringList.
                stringList = JsonConvert.DeserializeObject<Dictionary<string, string>>(m_Strings);
            }
            else
            {
                stringList = new Dictionary<string, string>();
            }
		}

		// French is built entirely in code with no asset involved, so it does not depend on
		// ReadFromFIle or Newtonsoft.Json. Entries go in with Add, which throws ArgumentException
		// if the key already exists. The few keys written a second time use the indexer instead,
		// which replaces the stored value. A new line added to this block must use a key not
		// already present here, or use the indexer form.
		if (lang == SystemLanguage.French)
        {
            stringList = new Dictionary<string, string>();
            // Values in this first part of the table carry a leading space, and strings are
            // returned exactly as stored: a lookup of "MIS IMAGENES" yields " MES IMAGES" with the
            // space included. Keys have no such padding, so callers must pass the text without it.
            stringList.Add("MIS IMAGENES", " MES IMAGES" );
            stringList.Add("PERSONAL", " PERSONNEL" );
            stringList.Add("ESCRITORIO", " BUREAU" );
            stringList.Add("MI PC", " MON PC" );
            stringList.Add("ALTO", " ALTO" );
            stringList.Add("EMPOTRADO", " ENCASTRE" );
            stringList.Add("GUARDAR", " SAUVER" );
            stringList.Add("POSICIÓN", " POSITION" );
            stringList.Add("VOLVER", " REVENIR" );
            // An entry whose value repeats the key, such as FLEXIZIPP, is still needed for a
            // lookup to succeed. A key missing from the table makes the Dictionary indexer throw
            // KeyNotFoundException and makes TryGetValue return false.
            stringList.Add("FLEXIZIPP", " FLEXIZIPP" );
            stringList.Add("CILINDRO", " CYLINDRE" );
            stringList.Add("PERSIANA", " PERSIENNE" );
            stringList.Add("GAZEBO", " GAZEBO" );
            // Keys that differ only in punctuation are separate entries. "LARGO (M)" here and
            // "LARGO (M):" further down each need their own line, and a lookup with the colon
            // finds only the second.
            stringList.Add("LARGO (M)", " LONGUE" );
            stringList.Add("COLOR", " COLOR" );
            stringList.Add("ANCHO", " ANCHO" );
            stringList.Add("ESQUINERO IZQ", " COIN GAUCHE" );
            stringList.Add("PROYECCION (M)", " PROJECTION" );
            stringList.Add("PERGOTEK DECO", " PERGOTEK DECO" );
            stringList.Add("PAÑUELO", " VOILES D'OMBRAGE" );
            stringList.Add("SPOT PERPENDICULAR", " SPOT PERPENDICULAIRE" );
            stringList.Add("CLASICA", " CLASSIC" );
            stringList.Add("GIRO Z", " GIRO Z" );
            stringList.Add("TIPO TOLDO:", " TYPE D'AUVENT:" );
            stringList.Add("PERGOHEAT", " PERGOHEAT" );
            stringList.Add("TAPAS:", " COUVERCLE" );
            stringList.Add("SPOT PARALELO", " SPOT PARALLÈLE" );
            stringList.Add("GAZEBO ROMANO", " GAZEBO ROMANO" );
            // "127X127" and "127X127 MIXT" are distinct keys that happen to map to the same text
            // in this table. The same holds for "100X100" and "100X100 MIXT".
            stringList.Add("127X127", " 127X127 MIXT" );
            stringList.Add("SELECCIONE COLECCIÓN:", " SÉLECTIONNER LA COLLECTION:" );
            stringList.Add("GALERIA PLANO", " GALERIE DE PLAT" );
            stringList.Add("FRANCIA", " FRANCE" );
            stringList.Add("FOTO 360", " PHOTO 360" );
            stringList.Add("DECO:", " DECO:" );
            stringList.Add("ESQUINA A", " COIN À" );
            stringList.Add("CARGAR", " CHARGE" );
            // The space before the colon is part of this key, so "FILE NAME:" without it would not
            // be found.
            stringList.Add("FILE NAME :", " NOM DE FICHIER :" );
            stringList.Add("FLEXIGLASS:", " FLEXIGLASS:" );
            stringList.Add("POSTE 127X127", " POST 127X127" );
            stringList.Add("100X100", " 100X100 MIXT" );
            stringList.Add("TRIANGULO", " TRIANGLE" );
            stringList.Add("PERSIANA 2", " PERSIENNE 2" );
            stringList.Add("MASCARA EDIT", " ÉDITER MASQUE" );
            stringList.Add("PLANTAS", " LES PLANTES" );
            stringList.Add("DERECHA:", " DROITE:" );
            stringList.Add("POSTE:", " POST:" );
            stringList.Add("TAYRONA", " TAYRONA" );
            stringList.Add("DOBLE ESQUINA", " DOUBLE COIN" );
            stringList.Add("CANCELAR", " ANNULER" );
            stringList.Add("CELOSIA PARALELA", " CELOSIE PARALLELE" );
            stringList.Add("NOMBRE", " PRÉNOM" );
            stringList.Add("GIRO Y", " GIRO Y" );
            stringList.Add("COTIZACIÓN:", " COTISATION" );
            stringList.Add("BANETA VERTICAL", " BANETTE VERTICALE" );
            stringList.Add("CUBO", " CUBE" );
            stringList.Add("SELECCIONE PRODUCTO:", " SÉLECTIONNER UN PRODUIT:" );
            stringList.Add("TUKAN", " TUKAN" );
            stringList.Add("TENSOR ROMANO", " TENSOR ROMAIN" );
            stringList.Add("VIDEO", " VIDÉO" );
            stringList.Add("PERFILES", " PROFILÉS" );
            stringList.Add("ENTREMUROS HORIZONTAL", " ENTRE MURS HORIZONTAUX" );
            stringList.Add("INSTITUCIONAL", " INSTITUTIONNEL" );
            stringList.Add("ENTREMUROS", " ENTRE MURS" );
            stringList.Add("TROPICAL", " TROPICAL" );
            stringList.Add("ESQUINERO CENTRO", " CENTRE DE COIN" );
            stringList.Add("AMAZONAS", " AMAZONAS" );
            stringList.Add("127X127 MIXT", " 127X127 MIXT" );
            stringList.Add("MASCARA", " MASQUE" );
            stringList.Add("EFECT", " EFFET" );
            stringList.Add("PERGOFLEX DECO", " PERGOFLEX DECO" );
            stringList.Add("PERGOCOOL", " PERGOCOOL" );
            stringList.Add("SELECCIONE ELEMENTO:", " SÉLECTIONNER UN OBJET:" );
            stringList.Add("RECTO IZQ", " DROITE GAUCHE" );
            stringList.Add("ESFERA", " SPHÈRE" );
            stringList.Add("ALUMINIO", " ALUMINIUM" );
            stringList.Add("BANETA PROYECTADA", " BANETE  AUVENTS" );
            stringList.Add("TENSOR", " TENDEUR" );
            stringList.Add("CENTRO:", " CENTRE:" );
            stringList.Add("POSTES", " DES POSTES" );
            stringList.Add("CERRAR", " FERMÉ" );
            stringList.Add("VIGA 100X100", " POUTRE 100 X 100" );
            stringList.Add("PERGODOM", " PERGODOM" );
            stringList.Add("XZ", " XZ" );
            stringList.Add("ALTO INST:", " HAUT INST:" );
            stringList.Add("LONA COLOR", " TISSU COULEUR" );
            stringList.Add("FLEXIGLASS", " FLEXIGLASS" );
            stringList.Add("LUNA", " LUNE" );
            stringList.Add("MADERA PERPENDICULAR", " BOIS PERPENDICULAIRE" );
            stringList.Add("SYVITRO", " SYVITRO" );
            stringList.Add("IZQUIERDA:", " LA GAUCHE:" );
            stringList.Add("MATERA", " POT DE FLEUR" );
            stringList.Add("PERGOFLEX ESTRUCTURAL", " PERGOFLEX STRUCTUREL" );
            stringList.Add("NOMBRE GUARDADO:", " SAUVE GARDE" );
            stringList.Add("CONFIGURACIÓN", " CONFIGURATION" );
            stringList.Add("ESTRUCTURA", " STRUCTURE" );
            stringList.Add("PERGODECO", " PERGODECO" );
            stringList.Add("RESET", " RESET" );
            stringList.Add("MOVER 3D", " MOVER 3D" );
            stringList.Add("TOLDOS", " AUVENTS" );
            // The indexer overwrites the value stored for "MASCARA" a few lines earlier. Traced:
            // after the Add the entry reads " MASQUE"; after this assignment it reads "MASQUE",
            // without the leading space. Using Add here would throw, because the key already
            // exists.
            stringList["MASCARA"] = "MASQUE";
            stringList.Add("VIGA 127X127", " POUTRE 127X128" );
            stringList.Add("RECTO INTERIOR", " INTÉRIEUR DROIT" );
            stringList.Add("ACCESORIOS", " ACCESSOIRES" );
            stringList.Add("PERGOLAS", " PERGOLAS" );
            stringList.Add("LATERAL", " LATERAL" );
            stringList.Add("FLEXIWIND", " FLEXIWIND" );
            stringList.Add("POSTE 100X100", " POTEAUX 101 X 101" );
            stringList.Add("ACCESORIOS PERGOLA", " ACCESSOIRES PERGOLA" );
            stringList.Add("SOMBRALINA", " SOMBRALINA" );
            stringList.Add("2 MOTORES", " 2 MOTEURS" );
            stringList.Add("LATERALES", " LATÉRAL" );
            stringList.Add("ESCALADO", " ESCALADO" );
            stringList.Add("LED", " LED" );
            stringList.Add("RECTO CENTRO", " CENTRE DROIT" );
            stringList.Add("PERSONAS", " GENS" );
            stringList.Add("EN CONSTRUCCIÓN", " EN CONSTRUCTION" );
            stringList.Add("ENVIARFOTO", " ENVOYER UNE PHOTO" );
            stringList.Add("HORIZONTAL", " HORIZONTAL" );
            stringList.Add("LARGO (M):", " LONGUE (M)" );
            stringList.Add("COPY", " COPY" );
            stringList.Add("ALTO MIN:", " HAUT  MIN" );
            stringList.Add("TENSOR HORIZONTAL", " TENDEUR HORIZONTAL" );
            // " SOMBRA " is not the final value for this key. A later indexer assignment in this
            // block replaces it, and only that last write is visible after SetLanguage returns.
            stringList.Add("SOMBRA", " SOMBRA " );
            stringList.Add("RECTANGULO", " RECTANGLE" );
            stringList.Add("OK", " OK" );
            stringList.Add("PORTANTE", " STRUCTURE DE SOUTIEN" );
            stringList.Add("COSMOS", " COSMOS" );
            stringList.Add("ROMA", " ROME" );
            stringList.Add("100X100 MIXT", " 100X100 MIXT" );
            stringList.Add("SOMBRILLAS", " OMBRELLES" );
            stringList.Add("FLEXIZIPP:", " FLEXIZIPP:" );
            stringList.Add("MODELO", " MODÈLE" );
            stringList.Add("CORBELLA", " CORBEILLE" );
            stringList.Add("TECA", " TEAK" );
            stringList.Add("CENTRO", " CENTRE" );
            stringList.Add("PDF", " PDF" );
            stringList.Add("PUB + GADGETS", " PUB + GADGETS" );
            stringList.Add("COTIZAR", " QUOTE" );
            stringList.Add("RECTO EXTERIOR", " DROIT EXTÉRIEUR" );
            stringList.Add("CALIDAD", " QUALITÉ" );
            stringList.Add("SELECCIONAR", " SÉLECTIONNER" );
            stringList.Add("MEDIANO", " MOYEN" );
            stringList.Add("PISO", " ÉTAGE" );
            stringList.Add("GREAT", " GREAT" );
            stringList.Add("OXIDO", " OXYDE" );
            stringList.Add("GALERIA CURVO", " PHOTOS INCURVÉES" );
            stringList.Add("PERGOTEK", " PERGOTEK" );
            stringList.Add("PROYECCIÓN", " PROJECTION" );
            stringList.Add("GAZEBO HORIZONTAL", " GAZEBO HORIZONTAL" );
            stringList.Add("CIRCULO 2D", " CERCLE 2D" );
            stringList.Add("BISTRO", " BISTRO" );
            stringList.Add("PAÑUELO A", " VOILES D'OMBRAGE A" );
            stringList.Add("PARED TENSOR", " TENSION MURALE" );
            stringList.Add("BUSCAR FOTOGRAFIA", " RECHERCHE PHOTO" );
            stringList.Add("PERGODOM DECO", " PERGODOM DECO" );
            // Same key and same text as the earlier Add for "ACCESORIOS", so this line leaves the
            // table unchanged. The indexer form lets it run without an ArgumentException.
            stringList["ACCESORIOS"] = " ACCESSOIRES";
            stringList.Add("PERGOLA FIJA", " PERGOLA FIXE" );
            stringList.Add("BORRAR", " EFFACER" );
            stringList.Add("CALIFORNIA", " CALIFORNIA" );
            stringList.Add("CABLE", " CÂBLE" );
            stringList.Add("CENTRALES", " CENTRAL" );
            stringList.Add("CARGAR PROYECTO", " CHARGER PROJET" );
            stringList.Add("IMAGEN PLANA", " IMAGE PLAT" );
            stringList.Add("FONDOS", " FOND" );
            stringList.Add("AUTOPORTANTE", " AUTOPORTANT" );
            // Keys may contain "\n" line breaks, and the break is part of the key. This entry is
            // found only by a string with a newline between "FONDOS" and "+PISO", not by the same
            // words joined with a space.
            stringList.Add("MASCARA + FONDOS\n+PISO"," MASQUE + FOND \n+'ÉTAGE");
            stringList.Add("MUEBLES", " MEUBLES" );
            stringList.Add("POSTES HORIZONTAL", " POSTES HORIZONTAUX" );
            stringList.Add("DEGRADADA", " DÉGRADÉ " );
            stringList.Add("FOTO1", " PHOTO 2" );
            stringList.Add("ROMANO:", " ROMAIN:" );
            // "SU LICENCIA NO ESTA ACTIVA" and the longer "SU LICENCIA NO ESTA ACTIVA, REGISTRE SU
            // LICENCIA" further down are separate entries. A lookup of the long sentence does not
            // fall back to the shorter prefix.
            stringList.Add("SU LICENCIA NO ESTA ACTIVA", " REGISTRE SU LICENCIA" );
            stringList.Add("PERGOTEK ROMANO ESTRUCTURAL", " PERGOTEK STRUCTUREL ROMAIN" );
            stringList.Add("1 MOTOR", " 1 MOTEUR" );
            stringList.Add("PLUS", " PLUS" );
            stringList.Add("TIPO IMAGEN", " TYPE D'IMAGE" );
            stringList.Add("PERGOFLEX", " PERGOFLEX" );
            stringList.Add("DESEA SALIR?", " VOULEZ-VOUS SORTIR ?" );
            stringList.Add("GRANDE", " GROS" );
            stringList.Add("TEKA", " TECK" );
            stringList.Add("CELOSIA PERPENDICULAR", " CELOSIE PERPENDICULAIRE" );
            stringList.Add("POSTES ROMANO", " POSTES ROMAINS" );
            stringList.Add("ANCHOZ", " ANCHOZ" );
            stringList.Add("SYVITRO DECO", " SYVITRO DECO" );
            stringList.Add("CARGAR FOTO", " CHARGER PHOTO" );
            stringList.Add("2 AGUAS", " DEUX DRAINS" );
            stringList.Add("TECA SPOT", " TEAK SPOT" );
            stringList.Add("GANCHO CABLE", " CROCHET DE CÂBLE" );
            stringList.Add("ALSACIA", " ALSACIA" );
            stringList.Add("MEDIDAS", " DES MESURES" );
            stringList.Add("SPA", " SPA" );
            stringList.Add("ESTRUCTURA:", " STRUCTURE:" );
            stringList.Add("GRID", " LA GRILLE" );
            stringList.Add("PISCINA 1", " PISCINE 1" );
            stringList.Add("ENTREMURO", " ENTRE MURS" );
            stringList.Add("GAZEBO DOBLE", " DOUBLE GAZEBO" );
            stringList.Add("IMAGEN GUARDADA EN LA CARPETA", " IMAGE STOCKÉE DANS DOSSIER" );
            stringList.Add("TENSOR SIMPLE", " TENDEUR SIMPLE" );
            stringList.Add("PERGOTEK ROMANO", " ROMAIN PERGOTEK" );
            stringList.Add("PARED POSTE", " POST SUR LE MUR" );
            stringList.Add("DISENOS", " DÉSIGN" );
            stringList.Add("GANCHO", " CROCHET" );
            stringList.Add("CURVO EXTERIOR", " COURBE EXTERNE" );
            stringList.Add("REDONDA", " ROND" );
            stringList.Add("CURVO", " INCURVÉ" );
            stringList.Add("JACUZZI", " JACUZZI" );
            // Short keys such as "NO" and "SI" are matched as whole strings too. They never match
            // part of a longer key that happens to contain the same letters.
            stringList.Add("NO", " PAS" );
            stringList.Add("NRO DE LICENCIA", " NUMERO  DE LICENCE" );
            stringList.Add("TUTORIAL", " TUTORIEL" );
            stringList.Add("MARCO", " CHARPENTE" );
            stringList.Add("FLECO", " FRANGES" );
            stringList.Add("ABRIR", " OUVRIR" );
            stringList.Add("RECTANGULO 2D", " RECTANGLE 2D" );
            stringList.Add("CORTINAS", " RIDEAUX" );
            stringList.Add("OPCIONES", " OPTIONS" );
            stringList.Add("PROYECCION (M):", " PROJECTION (M):" );
            stringList.Add("MADERA PARALELA", " BOIS PARALLÈLE" );
            stringList.Add("CURVO INTERIOR", " COURBE INTÉRIEURE" );
            stringList.Add("CONICAS", " CONIQUE" );
            stringList.Add("CIRCULO", " CERCLE" );
            stringList.Add("MAGIC", " MAGIC" );
            stringList.Add("SI", " OUI" );
            stringList.Add("MEMBRANAS", " STRUCTURE D'OMBRE À TRACTION" );
            stringList.Add("PISCINA 2", " PISCINE 2" );
            stringList.Add("ALPES", " ALPES" );
            stringList.Add("TENSOR DOBLE", " DOUBLE TENDEURS" );
            stringList.Add("RECTO DER", " TOUT DROIT" );
            stringList.Add("TOMAR FOTO", " PRENDRE UNE PHOTO" );
            stringList.Add("SOL", " SOLEIL" );
            stringList.Add("ESQUINA B", " COIN B" );
            stringList.Add("FOTO PANORAMA", " PANORAMA PHOTO" );
            stringList.Add("ESQUINERO DER", " LE COIN DROIT" );
            stringList.Add("GIRO X", " GIRO X" );
            stringList.Add("JAPÓN", " JAPON" );
            stringList.Add("ACCESORIOS PERGOLA FIJA", " ACCESSOIRES PERGOLA" );
            stringList.Add("ACCESORIOS\nPERGOLAS"," ACCESSOIRES \nPERGOLA");
            stringList.Add("ACRILIC", " ACRYLIQUE" );
            stringList.Add("BALCÓN", " BALCON" );
            stringList.Add("BISRO", " BISTRO" );
            stringList.Add("CIERRA", " FERMER" );
            // Reassigns "CILINDRO" to the text it already holds, so the entry is unchanged.
            stringList["CILINDRO"] = " CYLINDRE";
            stringList.Add("CLEAR", " CLAIR" );
            stringList.Add("ESQUINERO DERECHO", " LE COIN DROIT" );
            stringList.Add("ESQUINERO IZQUIERDO", " COIN GAUCHE" );
            stringList.Add("FLEXIGLASS BALCON ESQUINERO CENTRO", " FLEXIGLASS: BALCON CENTRE CORNER" );
            stringList.Add("INSITUTICIONAL", " INSTITUTIONNEL" );
            stringList.Add("JAPON", " JAPON" );
            stringList.Add("LARGO", " GRAND" );
            // Furniture entries follow. Each key is a full phrase beginning with "MUEBLE" and is
            // matched as a whole, so a lookup of a shorter part such as "MUEBLE AMAZONAS" finds
            // nothing in this table.
            stringList.Add("MUEBLE AMAZONAS ASOLEADORA VICHADA", " MEUBLES AMAZONAS SUN CHAIR VICHADA" );
            stringList.Add("MUEBLE AMAZONAS BAR", " MEUBLES AMAZONAS BAR" );
            stringList.Add("MUEBLE AMAZONAS COMEDOR", " MEUBLES AMAZONAS  TABLE A MANGER" );
            stringList.Add("MUEBLE BISTRO COMEDOR CUADRADO", " MEUBLES BISTRO - TABLE CARREE A MANGER" );
            stringList.Add("MUEBLE BISTRO COMEDOR CUADRADO BASE REDONDA", " MEUBLES BISTRO - TABLE À MANGER CARREE À BASE RONDE" );
            stringList.Add("MUEBLE BISTRO COMEDOR REDONDO", " MEUBLES BISTRO -TABLE BASSE RONDE CARREE" );
            stringList.Add("MUEBLE BISTRO COMEDOR REDONDO BASE REDONDA", " MEUBLES BISTRO - TABLE DE DINER RONDE AVEC BASE RONDE" );
            stringList.Add("MUEBLE BISTRO SILLA DIRECTOR COMEDOR CUADRADO", " MEUBLES BISTRO - CHAISE DE DIRECTEUR POUR TABLE DE SALLE À MANGER SQUARE" );
            stringList.Add("MUEBLE BISTRO SILLA DIRECTOR COMEDOR REDONDO", " MEUBLES BISTRO -CHAISE DE DIRECTEUR POUR TABLE DE SALLE À MANGER ROND" );
            stringList.Add("MUEBLE CALIFORNIA ASOLEADORAS", " MEUBLES AMAZONAS - TRANSAT" );
            stringList.Add("MUEBLE CALIFORNIA MESA 4 SILLAS SIN BRAZO", " MEUBLES CALIFORNIA - TABLE AVEC 4 CHAISES SANS ARMES" );
            stringList.Add("MUEBLE CALIFORNIA MESA 6 SILLAS CON BRAZO", " MEUBLES CALIFORNIA - TABLE AVEC 6 CHAISES SANS ARMES" );
            stringList.Add("MUEBLE CALIFORNIA MESA RECTANGULAR 6 SILLAS", " MEUBLES CALIFORNIA - TABLE CARRÉE AVEC 6 CHAISES" );
            stringList.Add("MUEBLE COSMOS ASOLEADORA - MESA MERCURIO", " MEUBLES COSMOS TRANSAT -TABLE  MERCURE" );
            stringList.Add("MUEBLE COSMOS CARRO BAR PEGASO", " MEUBLES COSMOS - PEGASUS BAR CHARRIOT" );
            stringList.Add("MUEBLE COSMOS MESA DESARMABLE SATURNO", " MEUBLES COSMOS - SATURN TABLE DÉSARMABLE" );
            stringList.Add("MUEBLE COSMOS MESA PLEGABLE SATURNO", " MEUBLES COSMOS - SATURNE  TABLE PLIANTE" );
            stringList.Add("MUEBLE COSMOS MESA TEJIYAKI ORIÓN", " FURNITURE COSMOS - TABLE TEJIYAKI ORION" );
            stringList.Add("MUEBLE COSMOS SILLA LUNA - MESA SATURNO", " MEUBLES COSMOS - CHAISE  LUNE AVEC TABLE SATURN" );
            stringList.Add("MUEBLE COSMOS SILLA LUNA MESA URANO", " MEUBLES COSMOS - CHAISE  LUNE AVEC TABLE URANUS" );
            stringList.Add("MUEBLE FRANCIA ASOLEADORA RUEDAS", " 'MEUBLES FRANCE - CHAISE LONGUE  AVEC ROUES" );
            stringList.Add("MUEBLE FRANCIA BAR SILLA", " ''MEUBLES FRANCE - CHAISE BAR" );
            stringList.Add("MUEBLE FRANCIA COMEDOR 8 PUESTOS", " 'MEUBLES FRANCE - TABLE À MANGER 8 PLACES" );
            stringList.Add("MUEBLE FRANCIA MESA ALPES", " 'MEUBLES FRANCE - TABLE D'ALPES" );
            stringList.Add("MUEBLE FRANCIA MESA TEPENYAKI ALUMINIO + SILLA APILABLE BRETAÑA", " 'MEUBLES FRANCE - TABLE TEPENYAKI ALUMINIUM + CHAISE EMPILABLE BRETAGNE" );
            stringList.Add("MUEBLE FRANCIA SALA COMPLETA", " 'MEUBLES FRANCE - ENSEMBLE COMPLET" );
            stringList.Add("MUEBLE JAPON ASOLEADORA SAKAI", " 'MEUBLES JAPON - CHAISE LONGUE SAKAI" );
            stringList.Add("MUEBLE JAPON MESA ALUMINIO TEKA", " 'MEUBLES JAPON - TABLE D'ALUMINIUM TECK" );
            stringList.Add("MUEBLE JAPON MESA AUXILIAR SAKATA", " 'MEUBLES JAPON - TABLE AUXILIAIRE SAKATA" );
            stringList.Add("MUEBLE JAPON MESA EXTENSIBLE OSAKA ALUMINIO TEKA", " 'MEUBLES JAPON - TABLE EXTENSIBLE OSAKA ALUMINIUM TEKA" );
            stringList.Add("MUEBLE JAPON MESA EXTENSIBLE OSAKA TEKA", " 'MEUBLES JAPON -TABLE EXTENSIBLE OSAKA TECK" );
            stringList.Add("MUEBLE JAPON MESA SAPPAI ALUMINIO TEKA", " 'MEUBLES JAPON - TABLE SAPPAI ALUMINIUM TECK" );
            stringList.Add("MUEBLE JAPON MUEBLES PARA EXTERIORES", " 'MEUBLES JAPON - MEUBLES EXTÉRIEURS" );
            stringList.Add("MUEBLE JAPON SILLA APILABLE KIOTO", " 'MEUBLES JAPON - KIOTO CHAISE EMPILABLE" );
            stringList.Add("MUEBLE MAGIC - COMEDOR BARRIL 160 CM", " 'MEUBLES MAGIC - L SALLE À MANGER 160 CM MAGIQUE" );
            stringList.Add("MUEBLE MAGIC - COMEDOR BARRIL 200 CM", " 'MEUBLES MAGIC -  SALLE À MANGER 200 CM MAGIQUE" );
            stringList.Add("MUEBLE MAGIC - COMEDOR CUADRADA", " 'MEUBLES MAGIC - SALLE À MANGER CARRÉE" );
            stringList.Add("MUEBLE MAGIC - COMEDOR OCTAGONAL 160 CM", " 'MEUBLES MAGIC - TABLE DE REPAS OCTOGONALE 160 CM" );
            stringList.Add("MUEBLE MAGIC - COMEDOR OCTAGONAL 200 CM", " 'MEUBLES MAGIC - TABLE DE REPAS OCTOGONALE 200 CM" );
            stringList.Add("MUEBLE MAGIC - COMEDOR OVALADO", " 'MEUBLES MAGIC - TABLE À MANGER OVALE" );
            stringList.Add("MUEBLE MAGIC - COMEDOR REDONDA 160 CM", " 'MEUBLES MAGIC - DINING ROUND 160 CM" );
            stringList.Add("MUEBLE MAGIC - COMEDOR REDONDA 200 CM", " 'MEUBLES MAGIC - DINING ROUND 200 CM" );
            stringList.Add("MUEBLE MAGIC - SOFÁ ABIERTO", " 'MEUBLES MAGIC - SOFA OUVERT" );
            stringList.Add("MUEBLE MAGIC - SOFÁ CERRADO", " 'MEUBLES MAGIC - SOFA FERMÉ" );
            stringList.Add("MUEBLE TAYRONA ASOLEADORA TUMACO CON BRAZO", " 'MEUBLES TAYRONA - CHAISE SUN TUMACO AVEC BRAS" );
            stringList.Add("MUEBLE TAYRONA ASOLEADORA TUMACO CON GORRO", " 'MEUBLES TAYRONA - CHAISE SUN TAYRONA AVEC BONNET" );
            stringList.Add("MUEBLE TAYRONA BAR CATIO", " 'MEUBLES TAYRONA - BAR CATIO" );
            // Long keys like this one are compared character by character, including digits and
            // the " + " separators. The caller's string must be identical down to every space.
            stringList.Add("MUEBLE TAYRONA CARRO BAR0MUEBLE TAYRONA COMEDOR ARHUACO + SILLA CON BRAZO", " 'MEUBLES TAYRONA - CAR BAR - TABLE À MANGER TAYRONA ARHUACO + CHAISE AVEC BRAS" );
            stringList.Add("MUEBLE TAYRONA COMEDOR ARHUACO + SILLA LONA", " 'MEUBLES TAYRONA - ARHUACO TABLE À MANGER + CHAISE EN TOILE" );
            stringList.Add("MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLA LONA", " 'MEUBLES TAYRONA - TABLE À MANGER EXTENSIBLE + CHAISE EN TOILE" );
            stringList.Add("MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLA SIN BRAZO", " 'MEUBLES TAYRONA - SALLE À MANGER EXTENSIBLE + CHAISE SANS BRAS" );
            stringList.Add("MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLA4MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLAS CON BRAZO", " 'MEUBLES TAYRONA - SALLE À MANGER EXTENSIBLE + CHAISES AVEC BRAS" );
            stringList.Add("MUEBLE TAYRONA HAMACA GUAJIRA", " 'MEUBLES TAYRONA - HAMAC TAYRONA" );
            stringList.Add("MUEBLE TAYRONA MECEDORA TAYRONA", " 'MEUBLES TAYRONA - TAYRONA ROCKING CHAIR" );
            stringList.Add("MUEBLE TAYRONA MESA BAR", " 'MEUBLES TAYRONA - BAR TABLE" );
            stringList.Add("MUEBLE TAYRONA MESA BAR CARIBE", " 'MEUBLES TAYRONA - BAR TABLE DES CARAÏBES" );
            stringList.Add("MUEBLE TAYRONA MESA GUAMACA", " 'MEUBLES TAYRONA - TABLE GUAMACA" );
            stringList.Add("MUEBLE TAYRONA MESA GUAMACA + SILLA", " 'MEUBLES TAYRONA - TAYRONA TABLE GUAMACA + CHAISE" );
            stringList.Add("MUEBLE TAYRONA MESA TAYRONA", " 'MEUBLES TAYRONA - TAYRONA TABLE" );
            stringList.Add("MUEBLE TAYRONA MESA TAYRONA + SILLA", " 'MEUBLES TAYRONA - TAYRONA TABLE + CHAISE" );
            stringList.Add("MUEBLE TAYRONA MESA TAYRONA + SILLA CON BRAZO", " 'MEUBLES TAYRONA - TAYRONA TABLE + CHAISE AVEC BRAS" );
            stringList.Add("MUEBLE TUKAN COMEDOR", " 'MEUBLES TAYRONA -TAYRONA TABLE À MANGER" );
            // More newline keys. "PAÑUELO A\nPARED TENSOR" is distinct from the single-line keys
            // "PAÑUELO A" and "PARED TENSOR", which both have entries of their own. A lookup picks
            // exactly one of the three, depending on the string passed.
            stringList.Add("PAÑUELO A\nPARED TENSOR", " VOILES D'OMBRAGE AU TENSOR DE MUR" );
            stringList.Add("PAÑUELO A\nPARED POSTE", " VOILES D'OMBRAGE AU POSTE DE MUR" );
            stringList.Add("PERGODOM HORIZONTAL", " PERGODOM HORIZONTAL" );
            stringList.Add("PERGOTEX", " PERGOTEX" );
            stringList.Add("POSTE", " POST" );
            stringList.Add("PROYECCION", " PROJECTION" );
            stringList.Add("RECTO DERECHO", " DROIT À DROITE" );
            stringList.Add("RECTO IZQUIERDO", " DROIT À GAUCHE" );
            // Overwrites "ROMA" with the text it already stores, leaving the entry as it was.
            stringList["ROMA"] = " ROME";
            stringList.Add("SCREEN", " ÉCRAN" );
            stringList.Add("SELECCIONE COLECCIÓN", " CHOISISSEZ LA COLLECTION" );
            // Umbrella entries, each keyed by a full phrase beginning with "SOMBRILLA". As with
            // the furniture block, only the complete phrase matches, and "SOMBRILLAS" is a
            // separate key of its own.
            stringList.Add("SOMBRILLA ALPES 4 PALOS CUADRADA", " ALPES  PARASOL  4 BALEINES" );
            stringList.Add("SOMBRILLA ALPES 8 PALOS CUADRADA", " ALPES PARASOL CARRE 8 BALEINES" );
            stringList.Add("SOMBRILLA ALPES HEXAGONAL", " ALPES PARAPLUIE HEXAGONALE" );
            stringList.Add("SOMBRILLA ALPES OCTAGONAL", " PARASOL  ALPES OCTAGONAL" );
            stringList.Add("SOMBRILLA ALPES RECTANGULAR", " PARASOL ALPES RECTANGULAIRE" );
            stringList.Add("SOMBRILLA ALSACIA 8 PALOS CUADRADA", " ALSACIA PARASOL CARRE  8 BALEINES " );
            stringList.Add("SOMBRILLA ALSACIA 8 PALOS OCTAGONAL", " ALSACIA OCTAGONAL PARAPLUIE 8 BÂTONS" );
            stringList.Add("SOMBRILLA GREAT 16 PALOS", " PARASOL  GREAT 16 STICKS" );
            stringList.Add("SOMBRILLA GREAT 16 PALOS CUADRADA", " PARASOL GREAT CARRE 16 BALEINES" );
            stringList.Add("SOMBRILLA GREAT 8 PALOS CUADRADA", " PARASOL GREAT CARREE  8 BALEINES " );
            stringList.Add("SOMBRILLA ROMA CUADRADA", " PARASOL ROME CARRE" );
            stringList.Add("SOMBRILLA ROMA OCTAGONAL", " PARASOL ROME OCTAGONAL" );
            stringList.Add("SOMBRILLA TAYRONA 4 PALOS CUADRADA", " TAYRONA  PARASOL CARRE 4 BÂTONS" );
            stringList.Add("SOMBRILLA TAYRONA 8 PALOS CUADRADA", " TAYRONA PARASOL CARRE 8 BÂTONS" );
            stringList.Add("SOMBRILLA TAYRONA HEXAGONAL", " PARASOL HEXAGONALE TAYRONA" );
            stringList.Add("SOMBRILLA TAYRONA OCTAGONAL", " PARASOL  OCTAGONAL TAYRONA" );
            stringList.Add("SOMBRILLA TAYRONA RECTANGULAR MUEBLE TAYRONA ASOLEADORA TUMACO", " PARASOL TAYRONA RECTANGULAIRE - TAYRONA TUMACO CHAISE LONGUE" );
            stringList.Add("SOMBRILLA TROPICAL 4 PALOS CUADRADA", " PARASOL TROPICALE SQUARE 4 STICKS" );
            stringList.Add("SOMBRILLA TROPICAL 6 HEXAGONAL", " PARASOL  HEXAGONALE TROPICALE 6 BALEINES " );
            stringList.Add("SOMBRILLA TROPICAL 6 PALOS RECTANGULAR", " PARASOL  RECTANGULAIRE TROPICAL 6 BALEINES" );
            stringList.Add("SOMBRILLA TROPICAL 8 OCTAGONAL", " PARASOL OCTOGONALE TROPICALE 8 BALEINES" );
            stringList.Add("SOMBRILLA TROPICAL 8 PALOS CUADRADA", " PARASOL TROPICALE CARREE 8 BALEINES" );
            stringList.Add("VIGA", " POUTRE" );
            stringList.Add("COMPAÑÍA", " COMPAGNIE" );
            stringList.Add("DISEÑOS TROPICALES", " DISEÑOS TROPICALES" );
            stringList.Add("DOF", " DOF" );
            stringList.Add("G", " G" );
            stringList.Add("M", " M" );
            stringList.Add("MOVER Z", " MOVE Z" );
            // "SOMBRA\nCIRCULO" and its two neighbours are separate from the plain "SOMBRA" entry
            // and from "CIRCULO", "RECTANGULO" and "TRIANGULO". Which entry a lookup hits depends
            // on whether the string contains the line break.
            stringList.Add("SOMBRA\nCIRCULO", " OMBRE CIRCULAIRE " );
            stringList.Add("SOMBRA\nRECTANGULO", " OMBRE RECTANGULAIRE" );
            stringList.Add("SOMBRA\nTRIANGULO", " OMBRE TRIANGULAIRE " );
            stringList.Add("X", " X" );
            // This key differs from the earlier "MASCARA + FONDOS\n+PISO" by one space after the
            // line break, which is why Add accepts it. The two spellings map to different text,
            // and "MASCARA + FONDOS" without any line break is a third key further down.
            stringList.Add("MASCARA + FONDOS\n+ PISO", " MASQUE + ARRIERE-PLAN \n + PLANCHER" );
            stringList.Add("ALTO (MM):","");
            stringList.Add("IASO","IASO");
            // From this part on, the French values are stored without a leading space, unlike the
            // earlier entries. Lookups from different parts of the table can therefore return
            // differently padded text, and some later values end with a trailing space.
            stringList.Add("RECTANGULAR", "RECTANGLE");
            stringList.Add("ANCHO (MM):", "LARGEUR");
            stringList.Add("ESTRUCTURAS", "STRUCTURE");
            stringList.Add("CATALOGO ONLINE", "CATALOGUE EN LIGNE");
            stringList.Add("PEGAR","COLLER");
            stringList.Add("SLIDING SHUTTER", "SLIDING SHUTTER ");
            stringList.Add("INLAYER:", "INLAYER");
            stringList.Add("3X8I0RNTL7", "");
            stringList.Add("MICROPERFORADO", "MICRO PERFORRE");
            stringList.Add("OPCIONES:", "OPTION");
            stringList.Add("OPCIONES MED", "OPTIONS MED");
            stringList.Add("CANTIDAD RIEL:", "QUANTITE DE RAIL");
            stringList.Add("ESQUINA IZQ", "COIN GAUCHE ");
            stringList.Add("MARCO FIJO", "CADRE FIXE ");
            stringList.Add("DETRAS:", "DERRIERE");
            stringList.Add("TEXTO:", "TEXTE");
            stringList.Add("GIRO ZZ", "VIRER ZZ");
            stringList.Add("ALTURA PANEL (MM):", "HAUTEUR PANNEAU");
            stringList.Add("WOODBRISE 66 FIJO", "WOOD BRIDE FIXE");
            stringList.Add("ANCHO DE VANO:", "LARGEUR PANNEAU");
            stringList.Add("ALTO DE VANO:", "HAUTEUR PANNEAU");
            stringList.Add("IZQUIERDO:", "GAUCHE ");
            stringList.Add("CANTIDAD DE PANELES:", "QUANTITE PANNEL");
            stringList.Add("COLOR FLECO", "COULEUR LAMBREQUIN");
            stringList.Add("LONGITUD :", "LONGUEUR");
            stringList.Add("SELECCIONE ITEM:", "SELECTION DE REFERENCE ");
            // "PARASOLES:" here and "PARASOLES" further down are separate keys with the same text.
            stringList.Add("PARASOLES:", "PARASOLE");
            stringList.Add("OPTION A", "OPTION A");
            stringList.Add("ALOCASIA", "ALOCASIA ");
            stringList.Add("FOLDING","FOLDING");
            stringList.Add("ESQUINA", "COIN ");
            stringList.Add("CANTIDAD :", "QUANTITE");
            stringList.Add("BAMBOO 30X18", "BAMBOO 30X 18");
            stringList.Add("DOBLE", "DOUBLE");
            stringList.Add("PERSIANA MOVIL", "PERSIENNE MOBILE ");
            stringList.Add("TIPO PANEL", "TYPE DE PANNEAU");
            stringList.Add("IMAGEN", "IMAGE");
            stringList.Add("PUBLICIDAD TAPAS", "PUBLICITE SUR PANNEAU");
            stringList.Add("COLORES", "COULEUR LAMBREQUIN");
            stringList.Add("ASIMÉTRICA", "ASYMETRIQUE");
            stringList.Add("ESQUINA:", "COIN");
            stringList.Add("50MM", "50MM");
            stringList.Add("DERECHA", "DROIT");
            stringList.Add("TEXTO", "TEXTE");
            stringList.Add("FOLDING 4 HOJAS", "FOLDING 4 PANNEAUX");
            stringList.Add("SELECCIÓN PASO", "SELECTION PAS ");
            stringList.Add("BUSCAR", "CHERCHER ");
            stringList.Add("FRENTE ON", "EN FACE DE ");
            stringList.Add("INDUS", "INDUS");
            stringList.Add("ALTO:", "HAUTEUR ");
            stringList.Add("CERRAMIENTOS", "FERMETURE ");
            stringList.Add("SENCILLO", "SIMPLE");
            stringList.Add("PROYEC", "PROJET ");
            stringList.Add("PISCINAS", "PISCINE ");
            stringList.Add("SELECCIONAR PANEL", "SELECTION DE PANEAU");
            stringList.Add("ESTORIL", "ESTORIL");
            stringList.Add("AZORES PLUS", "AZORES PLUS");
            stringList.Add("PUBLICIDAD FONDO", "PUBICITE DE FOND ");
            stringList.Add("SCREEN LISO:", "MAILLE FINE ");
            stringList.Add("AEROWING MÓVIL", "AEROWIND MOBILE ");
            stringList.Add("INICIE SESION", "COMMENCER SESSION");
            stringList.Add("CIRCULAR", "CIRCULAIRE ");
            stringList.Add("SLIDING", "SLIDING ");
            stringList.Add("LARGO (MM):", "LONGEUR MM");
            stringList.Add("CATEGORIA 1", "CATEGORIE 1");
            // Replaces the " SOMBRA " value added earlier for "SOMBRA" with "L OMBRE ". After this
            // block, a lookup of "SOMBRA" yields the later text.
            stringList["SOMBRA"] = "L OMBRE ";
            stringList.Add("PERSIANA 3", "PERSIENNE 3");
            stringList.Add("ALTURA (MM):", "HAUTUER MM");
            stringList.Add("COFRE", "COFFRE");
            stringList.Add("¿DESEA BORRAR TODO?", "VOULEZ VOUS TOUT EFFACER ?");
            stringList.Add("PASSWORD", "PASSWORD");
            stringList.Add("FUENTE:", "SOURCE");
            stringList.Add("MOVER PANEL", "BOUGER LE PANNEAU");
            stringList.Add("FUERA DE VANO", "EN DEHORS DU PANNEAU");
            stringList.Add("RECTO EXT", "DROIT EXT");
            stringList.Add("36 MM", "36 MM");
            stringList.Add("RECTO", "DROIT");
            stringList.Add("MALTO", "MALTO");
            stringList.Add("ANCHO PANEL:", "LARGEUR PANNEAU");
            stringList.Add("LONA", "TOILE");
            stringList.Add("MADERA", "BOIS");
            stringList.Add("METALBRISE MÓVIL", "METAL BRISE MOBILE");
            stringList.Add("PUB + GADGETS + ACCESORIOS", "PUB GDGET ACCESSOIRE");
            stringList.Add("FRENTE OFF", "DEVANT ");
            stringList.Add("SLIDING GLASS:", "SILIDING GLASS");
            stringList.Add("LARGO PANEL (MM):", "LONGUEUR PANNEAU");
            stringList.Add("FACHADA", "FACADE");
            stringList.Add("METALBRISE", "METALBRISE");
            stringList.Add("GALERIA TOLDO", "GALERIE STORE ");
            stringList.Add("COFRE SUPERIOR", "COFFRE SUPERIEUR");
            stringList.Add("ANCHO DE MARCO:", "LARGEUR DU CADRE");
            stringList.Add("COLOR OPCIONAL 1", "COULEUR OPTION 1");
            stringList.Add("INSTALACIÓN:", "INSTALATION");
            stringList.Add("COLOR PRINCIPAL", "COULEUR PRINCIPAL");
            stringList.Add("TIPO DE INSTALACIÓN", "TYPE  D INSTALATION");
            stringList.Add("ATRAS ON", "DERRIER ");
            stringList.Add("METALBRISE FIJO", "METALBRISE FIXE ");
            stringList.Add("PERFORADO 600", "PERFORE 600");
            stringList.Add("DERECHO:", "DROIT");
            stringList.Add("FRENTE:", "DEVANT ");
            stringList.Add("PERSIANA 4", "PERSIENNE 4");
            stringList.Add("HUNTER DOUGLAS", "HUNTER DOUGLAS ");
            stringList.Add("VIDRIO 1200", "VITRE 1200");
            stringList.Add("COLOR:", "COULEUR");
            stringList.Add("TOLDOS:", "STORE");
            stringList.Add("USUARIO", "NOM");
            stringList.Add("ANGULO METALBRISE", "ANGLE METAL BRISE ");
            stringList.Add("MASCARA + FONDOS", "MASQUE + FOND");
            stringList.Add("CANTIDAD PANEL:", "QUANTITE DE PANNEAU");
            // In this table "PARASOLES" and "ANIMADOS" are two one-line keys, while the Chinese
            // table has the single key "PARASOLES\nANIMADOS". The combined key is found only under
            // Chinese, and the two single keys only under French.
            stringList.Add("PARASOLES", "PARASOLE");
            stringList.Add("ANIMADOS", "ANIMME");
            stringList.Add("TIPO SLIDING:", "TYPE SLIDING");
            stringList.Add("LATITUD,LONGITUD", "LATITUDE LONGITUDE");
            stringList.Add("METAL", "METALE");
            stringList.Add("SU LICENCIA NO ESTA ACTIVA, REGISTRE SU LICENCIA", "VOTRE LICENCE N EST PAS ACTIVE  ENREGISTRE VOTRE LICENCE ");
            stringList.Add("LOGO", "LOGO");
            stringList.Add("BORRAR LICENCIA", "EFFACER LICENCE");
            stringList.Add("DENTRO DE VANO", "DANS LE PANNEAU ");
            stringList.Add("FLEXISCREEN", "FELXICREEN");
            stringList.Add("TRIANGULO DER", "TRIANGLE DROIT ");
            stringList.Add("AZORES", "AZORES PLUS");
            stringList.Add("OTROS", "AUTRES");
            // The key and value of this entry are split across two source lines but form one Add
            // call. The whole sentence, including its final period, is the key.
            stringList.Add("LAS IMÁGENES SON DE REFERENCIA. LOS PRODUCTOS PUEDEN ESTAR SUJETOS A MODIFICACIONES DURANTE SU DISEÑO E INSTALACIÓN.",
            "LES IMAGES SONT DE REFERENCE ,LES PRODUITS PEUVENT ETRE SUJETS A MODIFICATION DURANT SON DESSIN ET INSTALCTION ");
            stringList.Add("SELENE", "SELENE ");
            stringList.Add("POSICIÓN Z", "POSITION Z");
            stringList.Add("TRIANGULAR", "TRIANGULAIRE ");
            stringList.Add("NIAN", "NIAN");
            stringList.Add("ATRAS OFF", "DERRIERE");
            stringList.Add("ALTURA PANEL:", "HAUTEUR PANNEAU");
            stringList.Add("360 GOOGLE", "360 GOOGLE");
            stringList.Add("INLAYER MARCO FIJO:", "INLAYER CADRE FIXE");
            stringList.Add("LARGO RIEL (MM):", "LONGUEUR RAIL");
            stringList.Add("PERGOTEK 4000 X 3500:", "PERGOTEK 4000 X 3000");
            stringList.Add("FLEXIZIPP 3000 X 3000:", "FLEXIZIPP 3000 X 3000");
            stringList.Add("TOTAL:", "TOTAL");
            stringList.Add("PUBLICIDAD FLECO", "PUBLICIDAD SUR LAMBREQUIN");
            stringList.Add("TIPO DE PRODUCTO", "TYPE DE PRODUCT ");
            stringList.Add("CANTIDAD MARCOS:", "QUANTTE CADRE");
            stringList.Add("PERGOLAS:", "PERGOLAS ");
            stringList.Add("TOTAL MARCOS:", "TOTAL CADRES ");
            stringList.Add("CUADRADA", "CARRE");
            stringList.Add("MODULACION:", "MODULATION");
            stringList.Add("MESCALA", "MESCALA");
            stringList.Add("CORTINAS Y SLIDING", "RIDEAU ET SLIDING ");
            stringList.Add("SELECCIONE TIPO:", "TYPE DE SELECTION");
            stringList.Add("TRIANGULO IZQ", "TRIANGLE GAUCHE ");
            stringList.Add("PROYECCION (MM):", "PROJECTION MM");
            stringList.Add("CANTIDAD RIELES:", "QUANTITE RAILS ");
            stringList.Add("WOODBRISE 66 MÓVIL", "WOOD BRISE 66 MOBILE ");
            stringList.Add("COLOR OPCIONAL 2", "COULEUR OPTION 2");
            // "*.JPG" is stored as literal text. The asterisk has no wildcard meaning in a
            // Dictionary lookup, so only the exact five-character string matches.
            stringList.Add("*.JPG", "*.JPG");
            stringList.Add("DISEÑO MICROPERFORADO:", "DESSIN MICRO PERFORRE");
            stringList.Add("IZQUIERDA", "GAUCHE ");
            stringList.Add("ESQUINA DER", "COINS DROIT ");
            stringList.Add("45MM", "45MM");
            // Last French entry. If any Add in this block throws, stringList is left with the
            // partly filled dictionary, because the new instance was assigned to the field before
            // the first Add.
            stringList.Add("CARGANDO...", "TELECHARGE ");


		}
		// Chinese and ChineseSimplified share this table. ChineseTraditional is not tested, so it
		// ends with the empty dictionary from the top of the method. As in the French block, the
		// data is in code and inserted with Add throughout, so every key here must be unique
		// within this block.
		if (lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified)
        {
            stringList = new Dictionary<string, string>();

            // Most values in the first part of this block keep a leading space before the Chinese
            // text, as the early French values do, and that space is returned with the value.
            stringList.Add("MIS IMAGENES", " 我的图片");
            stringList.Add("PERSONAL", " 个人");
            stringList.Add("ESCRITORIO", " 桌面");
            stringList.Add("MI PC", " 个人电脑");
            stringList.Add("ALTO", " 高");
            stringList.Add("EMPOTRADO", " 嵌壁式");
            stringList.Add("GUARDAR", " 保存");
            stringList.Add("POSICIÓN", " 位置");
            stringList.Add("VOLVER", " 返回");
            stringList.Add("FLEXIZIPP", " 拉链篷");
            stringList.Add("CILINDRO", " 圆柱");
            stringList.Add("PERSIANA", " 百叶窗");
            stringList.Add("GAZEBO", " 远景");
            stringList.Add("LARGO (M)", " 长度（米）");
            stringList.Add("COLOR", " 颜色");
            stringList.Add("ANCHO", " 宽度");
            stringList.Add("ESQUINERO IZQ", " 左边角落");
            stringList.Add("PROYECCION (M)", " 飘出（米）");
            stringList.Add("PERGOTEK DECO", " PVC轨道天篷装饰");
            stringList.Add("PAÑUELO", " 遮阳帆");
            stringList.Add("SPOT PERPENDICULAR", " 垂直点");
            stringList.Add("CLASICA", " 经典款");
            stringList.Add("GIRO Z", " 系统2");
            stringList.Add("TIPO TOLDO:", " 遮阳篷款式");
            stringList.Add("PERGOHEAT", " 加热器");
            // A few values, such as this one, have no leading space, so padding is not uniform
            // within the block.
            stringList.Add("TAPAS:", "边盖");
            stringList.Add("SPOT PARALELO", " 平行点");
            stringList.Add("GAZEBO ROMANO", " 露台");
            stringList.Add("127X127", " 127x127");
            stringList.Add("SELECCIONE COLECCIÓN:", " 系列选择");
            stringList.Add("GALERIA PLANO", " 平面画图");
            stringList.Add("FRANCIA", " 法国");
            stringList.Add("FOTO 360", " 图片 360");
            stringList.Add("DECO:", " 装饰件");
            stringList.Add("ESQUINA A", " 角落到：");
            stringList.Add("CARGAR", " 加载");
            stringList.Add("FILE NAME :", " 文件名");
            stringList.Add("FLEXIGLASS:", " 推拉玻璃");
            stringList.Add("POSTE 127X127", " 立柱尺寸127x127");
            stringList.Add("100X100", " 100X100");
            stringList.Add("TRIANGULO", " 三角行");
            stringList.Add("PERSIANA 2", " 百叶窗2");
            stringList.Add("MASCARA EDIT", " 隐藏编辑");
            stringList.Add("PLANTAS", " 移植");
            stringList.Add("DERECHA:", " 右边");
            stringList.Add("POSTE:", " 立柱");
            stringList.Add("TAYRONA", " 泰罗纳");
            stringList.Add("DOBLE ESQUINA", " 双拐角");
            stringList.Add("CANCELAR", " 取消");
            stringList.Add("CELOSIA PARALELA", "百叶窗");
            stringList.Add("NOMBRE", " 姓名");
            stringList.Add("GIRO Y","转动");
            stringList.Add("COTIZACIÓN:", " 报价：");
            stringList.Add("BANETA VERTICAL", " 垂直篷");
            stringList.Add("CUBO", " 立方");
            stringList.Add("SELECCIONE PRODUCTO:", " 选择产品");
            stringList.Add("TUKAN", " 图坎");
            stringList.Add("TENSOR ROMANO", " 罗马伸缩");
            stringList.Add("VIDEO", " 视频");
            stringList.Add("PERFILES", " 型材");
            stringList.Add("ENTREMUROS HORIZONTAL", " 水平附属物");
            stringList.Add("INSTITUCIONAL", " 常规");
            stringList.Add("ENTREMUROS", "两墙之间");
            stringList.Add("TROPICAL", " 热带的");
            stringList.Add("ESQUINERO CENTRO", " 转角中心");
            stringList.Add("AMAZONAS", " 亚马逊");
            stringList.Add("127X127 MIXT", " 127X127 MIXT");
            stringList.Add("EFECT", " 效果");
            stringList.Add("PERGOFLEX DECO", " 波浪天篷帘装饰");
            stringList.Add("PERGOCOOL", " 加湿器");
            stringList.Add("SELECCIONE ELEMENTO:", " 选择项目");
            stringList.Add("RECTO IZQ", " 左转");
            stringList.Add("ESFERA", " 球面");
            stringList.Add("ALUMINIO", " 铝材");
            stringList.Add("BANETA PROYECTADA", " 伸出");
            stringList.Add("TENSOR", " 张量");
            stringList.Add("CENTRO:", " 中心");
            stringList.Add("POSTES", " 立柱");
            stringList.Add("CERRAR", " 关闭");
            stringList.Add("VIGA 100X100", " 横梁 100X100");
            stringList.Add("PERGODOM", " 弧形轨道天篷");
            stringList.Add("XZ", " XZ");
            stringList.Add("ALTO INST:", " 高度");
            stringList.Add("LONA COLOR", " 布料颜色");
            stringList.Add("FLEXIGLASS", " 推拉玻璃");
            stringList.Add("LUNA", " 夜间");
            stringList.Add("MADERA PERPENDICULAR", " 垂直木");
            stringList.Add("SYVITRO", " 铝合金百叶翻板");
            stringList.Add("IZQUIERDA:", " 左边");
            stringList.Add("MATERA", " 马泰拉");
            stringList.Add("PERGOFLEX ESTRUCTURAL", " 波浪天篷帘结构");
            stringList.Add("NOMBRE GUARDADO:", " 另存名");
            stringList.Add("CONFIGURACIÓN", " 布局");
            stringList.Add("ESTRUCTURA", " 结构");
            stringList.Add("PERGODECO", " 装饰");
            stringList.Add("RESET", " 重启");
            stringList.Add("MOVER 3D", " 3D 动画");
            stringList.Add("TOLDOS", " 遮阳篷");
            // "MASCARA" is added only once in this block, so Add succeeds and no overwrite is
            // involved, unlike the French table, where the same key is written twice.
            stringList.Add("MASCARA", "遮挡");
            stringList.Add("VIGA 127X127", " 尺寸  127X127");
            stringList.Add("RECTO INTERIOR", " 内部装饰");
            stringList.Add("PERGOLAS", " 大型遮阳产品");
            stringList.Add("LATERAL", " 侧面");
            stringList.Add("FLEXIWIND", " 升降玻璃");
            stringList.Add("POSTE 100X100", " 立柱 100X100");
            stringList.Add("ACCESORIOS PERGOLA", " 室外大型篷配件");
            stringList.Add("SOMBRALINA", " 伞");
            stringList.Add("2 MOTORES", " 电机");
            stringList.Add("LATERALES", " 侧面");
            stringList.Add("ESCALADO", " 攀登");
            stringList.Add("LED", " LED ");
            stringList.Add("RECTO CENTRO", " 直线中心");
            stringList.Add("PERSONAS", " 人");
            stringList.Add("EN CONSTRUCCIÓN", " 建材");
            stringList.Add("ENVIARFOTO", " 发图片");
            stringList.Add("HORIZONTAL", " 水平");
            stringList.Add("LARGO (M):", " 长度");
            stringList.Add("COPY", " 复制");
            stringList.Add("ALTO MIN:", " 最小高度");
            stringList.Add("TENSOR HORIZONTAL", " 水平扩张");
            stringList.Add("SOMBRA", " 阴影");
            stringList.Add("RECTANGULO", " 矩形");
            stringList.Add("OK", " 同意");
            stringList.Add("PORTANTE", " 行为");
            stringList.Add("COSMOS", " 整体");
            stringList.Add("100X100 MIXT", " 100X100 MIXT");
            stringList.Add("SOMBRILLAS", " 伞");
            stringList.Add("FLEXIZIPP:", " 垂直篷");
            stringList.Add("MODELO", " 型号");
            stringList.Add("CORBELLA", " 科尔贝拉");
            stringList.Add("TECA", " 柚木");
            stringList.Add("CENTRO", " 中心");
            stringList.Add("PDF", " PDF");
            stringList.Add("PUB + GADGETS", " 酒吧+小器具");
            stringList.Add("COTIZAR", " 报价");
            stringList.Add("RECTO EXTERIOR", " 室外 直线");
            stringList.Add("CALIDAD","质量");
            stringList.Add("SELECCIONAR","选择");
            stringList.Add("MEDIANO","中型");
            stringList.Add("PISO","地板");
            stringList.Add("GREAT","可以");
            stringList.Add("OXIDO"," 曲线画图");
            stringList.Add("GALERIA CURVO","照片");
            stringList.Add("PERGOTEK"," PVC轨道天篷");
            stringList.Add("PROYECCIÓN","飘出");
            stringList.Add("GAZEBO HORIZONTAL","水平帐篷");
            stringList.Add("CIRCULO 2D"," 圆形2D");
            stringList.Add("BISTRO"," 小型餐馆");
            stringList.Add("PAÑUELO A"," 遮阳帆A");
            stringList.Add("PARED TENSOR"," 壁张力");
            stringList.Add("BUSCAR FOTOGRAFIA"," 搜索影像");
            stringList.Add("PERGODOM DECO","PVC弧形轨道天篷装饰");
            stringList.Add("ACCESORIOS"," 附件");
            stringList.Add("PERGOLA FIJA"," 固定室外大型篷");
            stringList.Add("BORRAR"," 删除");
            stringList.Add("CALIFORNIA"," 加利福尼亚");
            stringList.Add("CABLE"," 电缆/电线");
            stringList.Add("CENTRALES","中心");
            stringList.Add("CARGAR PROYECTO","下载图片");
            stringList.Add("IMAGEN PLANA","图像");
            stringList.Add("FONDOS","背景");
            stringList.Add("AUTOPORTANTE","独立支撑");
            // Only the "\n+ PISO" spelling, with a space after the break, exists in this table.
            // The "\n+PISO" key from the French table has no entry here, so that lookup misses
            // under Chinese.
            stringList.Add("MASCARA + FONDOS\n+ PISO"," 布置+底色+地板");
            stringList.Add("MUEBLES"," 家具");
            stringList.Add("POSTES HORIZONTAL"," 水平柱");
            stringList.Add("DEGRADADA"," 退化的");
            stringList.Add("FOTO1"," 照片1");
            stringList.Add("ROMANO:","");
            stringList.Add("SU LICENCIA NO ESTA ACTIVA"," 你的许可证未激活");
            stringList.Add("PERGOTEK ROMANO ESTRUCTURAL"," 罗马结构的PVC轨道天篷");
            stringList.Add("1 MOTOR"," 1 马达");
            stringList.Add("PLUS","二代");
            stringList.Add("TIPO IMAGEN","图像");
            stringList.Add("PERGOFLEX"," 波浪天篷帘");
            stringList.Add("DESEA SALIR?"," 是否退出?");
            stringList.Add("GRANDE"," 大的");
            stringList.Add("TEKA","柚木");
            stringList.Add("CELOSIA PERPENDICULAR"," 垂直百页窗");
            stringList.Add("POSTES ROMANO"," 罗马柱");
            stringList.Add("ANCHOZ"," 宽度");
            stringList.Add("SYVITRO DECO"," 铝合金百叶翻板装饰");
            stringList.Add("CARGAR FOTO"," 照片下载");
            stringList.Add("2 AGUAS","排水孔");
            stringList.Add("TECA SPOT"," 柚木斑");
            stringList.Add("GANCHO CABLE"," 缆线挂钩");
            stringList.Add("ALSACIA"," 阿尔萨斯");
            stringList.Add("MEDIDAS"," 测量值");
            stringList.Add("SPA"," SPA");
            stringList.Add("ESTRUCTURA:"," 结构");
            stringList.Add("GRID"," 网格");
            stringList.Add("PISCINA 1"," 泳池1");
            stringList.Add("ENTREMURO","两墙之间");
            stringList.Add("GAZEBO DOBLE"," 双开篷");
            stringList.Add("IMAGEN GUARDADA EN LA CARPETA"," 影像储存");
            stringList.Add("TENSOR SIMPLE"," 简单拉紧装置");
            stringList.Add("PERGOTEK ROMANO"," 罗马轨道天篷");
            stringList.Add("PARED POSTE","墙立柱");
            stringList.Add("DISENOS"," 设计");
            stringList.Add("GANCHO"," 挂钩");
            stringList.Add("CURVO EXTERIOR"," 外弯");
            stringList.Add("REDONDA"," 圆的");
            stringList.Add("CURVO"," 弯曲的");
            stringList.Add("JACUZZI","波浪式");
            stringList.Add("NO"," 请勿");
            stringList.Add("NRO DE LICENCIA","授权码");
            stringList.Add("TUTORIAL", " 个别指导");
            stringList.Add("MARCO"," 框架");
            stringList.Add("FLECO"," 边缘");
            stringList.Add("ABRIR"," 开");
            stringList.Add("RECTANGULO 2D"," 2D 矩形");
            stringList.Add("CORTINAS"," 窗帘");
            stringList.Add("OPCIONES"," 选择");
            stringList.Add("PROYECCION (M):"," 投射(M)");
            stringList.Add("MADERA PARALELA"," 平行木");
            stringList.Add("CURVO INTERIOR"," 内变");
            stringList.Add("CONICAS"," 圆锥形");
            stringList.Add("CIRCULO"," 画圆");
            stringList.Add("MAGIC"," 魔法");
            stringList.Add("SI"," 是");
            stringList.Add("MEMBRANAS"," 膜");
            stringList.Add("PISCINA 2"," 泳池2");
            stringList.Add("ALPES"," 阿尔卑斯山脉");
            stringList.Add("TENSOR DOBLE"," 双拉力");
            stringList.Add("RECTO DER"," 直的 DER");
            stringList.Add("TOMAR FOTO"," 拍照");
            stringList.Add("SOL"," 太阳");
            stringList.Add("ESQUINA B"," 角落B");
            stringList.Add("FOTO PANORAMA"," 全景照片");
            stringList.Add("ESQUINERO DER"," DER 角落");
            stringList.Add("GIRO X"," 旋转X");
            stringList.Add("JAPÓN"," 日式");
            stringList.Add("ACCESORIOS PERGOLA FIJA"," 室外大型篷 附件");
            stringList.Add("ACCESORIOS\nPERGOLAS"," 室外大型篷配件");
            stringList.Add("ACRILIC"," 亚克力");
            stringList.Add("BALCÓN"," 阳台");
            stringList.Add("BISRO"," 酒吧间/咖啡馆");
            stringList.Add("CIERRA"," 关");
            stringList.Add("CLEAR"," CLEAR");
            stringList.Add("ESQUINERO DERECHO"," 右角");
            stringList.Add("ESQUINERO IZQUIERDO"," 左角");
            stringList.Add("FLEXIGLASS BALCON ESQUINERO CENTRO"," 阳台中心角落透明乙酸纤维素制品");
            stringList.Add("INSITUTICIONAL"," 制度上的");
            stringList.Add("JAPON"," 日式");
            stringList.Add("LARGO"," 大的");
            // The furniture keys are written out again here rather than shared with the French
            // block. A key must be spelled the same in both blocks for a lookup to work under
            // either language. For example, this block has "MUEBLE MAGIC - COMEDOR CUADRADO",
            // while the French one has "MUEBLE MAGIC - COMEDOR CUADRADA", so each spelling is
            // found only under its own language.
            stringList.Add("MUEBLE AMAZONAS ASOLEADORA VICHADA"," 亚马逊家具比查达太阳椅");
            stringList.Add("MUEBLE AMAZONAS BAR"," 亚马逊家具吧台");
            stringList.Add("MUEBLE AMAZONAS COMEDOR"," 亚马逊家具餐桌");
            stringList.Add("MUEBLE BISTRO COMEDOR CUADRADO"," 比斯特罗家具-方形餐桌");
            stringList.Add("MUEBLE BISTRO COMEDOR CUADRADO BASE REDONDA"," 比斯特罗家具-圆底方形餐桌");
            stringList.Add("MUEBLE BISTRO COMEDOR REDONDO"," 比斯特罗家具-方底餐桌");
            stringList.Add("MUEBLE BISTRO COMEDOR REDONDO BASE REDONDA"," 比斯特罗家具-圆底圆形餐桌");
            stringList.Add("MUEBLE BISTRO SILLA DIRECTOR COMEDOR CUADRADO"," 比斯特罗家具-方形餐桌导演椅");
            stringList.Add("MUEBLE BISTRO SILLA DIRECTOR COMEDOR REDONDO"," 比斯特罗家具-圆形餐桌导演椅");
            stringList.Add("MUEBLE CALIFORNIA ASOLEADORAS"," 亚马逊家具太阳椅");
            stringList.Add("MUEBLE CALIFORNIA MESA 4 SILLAS SIN BRAZO"," 加利福尼亚家具-桌子+4无扶手椅子");
            stringList.Add("MUEBLE CALIFORNIA MESA 6 SILLAS CON BRAZO"," 加利福尼亚家具-桌子+6无扶手椅子");
            stringList.Add("MUEBLE CALIFORNIA MESA RECTANGULAR 6 SILLAS"," 加利福尼亚家具-方形桌+6椅子");
            stringList.Add("MUEBLE COSMOS ASOLEADORA - MESA MERCURIO"," 科斯莫斯家具-太阳椅+水星桌");
            stringList.Add("MUEBLE COSMOS CARRO BAR PEGASO"," 科斯莫斯家具毕加索吧台");
            stringList.Add("MUEBLE COSMOS MESA DESARMABLE SATURNO"," 科斯莫斯家具毕加索吧台");
            stringList.Add("MUEBLE COSMOS MESA PLEGABLE SATURNO"," 科斯莫斯家具-可拉出土星桌");
            stringList.Add("MUEBLE COSMOS MESA TEJIYAKI ORIÓN"," 科斯莫斯家具-TEJIYAKI");
            stringList.Add("MUEBLE COSMOS SILLA LUNA - MESA SATURNO"," 科斯莫斯家具-猎户TEJIYAKI桌");
            stringList.Add("MUEBLE COSMOS SILLA LUNA MESA URANO"," 科斯莫斯家具-月亮椅+天王星桌");
            stringList.Add("MUEBLE FRANCIA ASOLEADORA RUEDAS"," 法式家具-带轮太阳椅");
            stringList.Add("MUEBLE FRANCIA BAR SILLA"," 法式家具-吧椅");
            stringList.Add("MUEBLE FRANCIA COMEDOR 8 PUESTOS"," 法式家具-8座餐桌");
            stringList.Add("MUEBLE FRANCIA MESA ALPES"," 法式家具-阿尔卑斯桌");
            stringList.Add("MUEBLE FRANCIA MESA TEPENYAKI ALUMINIO + SILLA APILABLE BRETAÑA"," 法式家具-铝TEPENYAKI桌+不列颠堆叠椅");
            stringList.Add("MUEBLE FRANCIA SALA COMPLETA"," 法式家具-全套");
            stringList.Add("MUEBLE JAPON ASOLEADORA SAKAI"," 日式家具-萨凯太阳椅");
            stringList.Add("MUEBLE JAPON MESA ALUMINIO TEKA"," 日式家具-德格铝桌子");
            stringList.Add("MUEBLE JAPON MESA AUXILIAR SAKATA"," 日式家具-坂田墙桌");
            stringList.Add("MUEBLE JAPON MESA EXTENSIBLE OSAKA ALUMINIO TEKA"," 日式家具-大阪可延长德格铝桌子");
            stringList.Add("MUEBLE JAPON MESA EXTENSIBLE OSAKA TEKA"," 日式家具-大阪可延长德格桌子");
            stringList.Add("MUEBLE JAPON MESA SAPPAI ALUMINIO TEKA"," 日式家具-SAPPAI铝德格桌");
            stringList.Add("MUEBLE JAPON MUEBLES PARA EXTERIORES"," 日式家具-户外家具");
            stringList.Add("MUEBLE JAPON SILLA APILABLE KIOTO"," 日式家具-京都堆叠椅");
            stringList.Add("MUEBLE MAGIC - COMEDOR BARRIL 160 CM"," 马吉克家具-桶形餐桌160cm");
            stringList.Add("MUEBLE MAGIC - COMEDOR BARRIL 200 CM"," 马吉克家具-桶形餐桌200cm");
            stringList.Add("MUEBLE MAGIC - COMEDOR CUADRADO"," 马吉克家具-方形餐桌");
            stringList.Add("MUEBLE MAGIC - COMEDOR OCTAGONAL 160 CM"," 马吉克家具-八角形餐桌160cm");
            stringList.Add("MUEBLE MAGIC - COMEDOR OCTAGONAL 200 CM"," 马吉克家具-八角形餐桌200cm");
            stringList.Add("MUEBLE MAGIC - COMEDOR OVALADO"," 马吉克家具-椭圆形餐桌");
            stringList.Add("MUEBLE MAGIC - COMEDOR REDONDA 160 CM"," 马吉克家具-圆形餐桌160cm");
            stringList.Add("MUEBLE MAGIC - COMEDOR REDONDA 200 CM"," 马吉克家具-圆形餐桌200cm");
            stringList.Add("MUEBLE MAGIC - SOFÁ ABIERTO"," 马吉克家具-开放沙发");
            stringList.Add("MUEBLE MAGIC - SOFÁ CERRADO"," 马吉克家具-收合沙发");
            stringList.Add("MUEBLE TAYRONA ASOLEADORA TUMACO CON BRAZO"," 泰罗纳家具-泰国纳带扶手太阳椅");
            stringList.Add("MUEBLE TAYRONA ASOLEADORA TUMACO CON GORRO"," 泰罗纳家具-泰国纳带罩太阳椅");
            stringList.Add("MUEBLE TAYRONA BAR CATIO"," 泰罗纳家具-卡蒂尔吧台");
            stringList.Add("MUEBLE TAYRONA CARRO BAR0MUEBLE TAYRONA COMEDOR ARHUACO + SILLA CON BRAZO"," 泰罗纳车吧-泰罗纳阿尔瓦科餐桌+扶手椅子");
            stringList.Add("MUEBLE TAYRONA COMEDOR ARHUACO + SILLA LONA"," 蒂龙阿尔瓦科餐桌+帆布椅");
            stringList.Add("MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLA LONA"," 泰罗纳可延长餐桌+帆布椅");
            stringList.Add("MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLA SIN BRAZO"," 泰罗纳可延长餐桌+无扶手椅子");
            stringList.Add("MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLA4MUEBLE TAYRONA COMEDOR EXTENSIBLE + SILLAS CON BRAZO"," 泰罗纳家具-泰罗纳可延长桌子+4椅子");
            stringList.Add("MUEBLE TAYRONA HAMACA GUAJIRA"," 泰罗纳家具-泰罗纳吊床");
            stringList.Add("MUEBLE TAYRONA MECEDORA TAYRONA"," 泰罗纳家具-泰罗纳摇椅");
            stringList.Add("MUEBLE TAYRONA MESA BAR"," 泰罗纳家具-吧台椅子");
            stringList.Add("MUEBLE TAYRONA MESA BAR CARIBE"," 泰罗纳家具-泰罗纳加勒比海吧台椅子");
            stringList.Add("MUEBLE TAYRONA MESA GUAMACA"," 泰罗纳家具-GUAMACA桌子");
            stringList.Add("MUEBLE TAYRONA MESA GUAMACA + SILLA"," 泰罗纳家具-GUAMACA桌子+椅子");
            stringList.Add("MUEBLE TAYRONA MESA TAYRONA"," 泰罗纳家具-泰罗纳桌子");
            stringList.Add("MUEBLE TAYRONA MESA TAYRONA + SILLA"," 泰罗纳家具-泰罗纳桌子+椅子");
            stringList.Add("MUEBLE TAYRONA MESA TAYRONA + SILLA CON BRAZO"," 泰罗纳家具-泰罗纳桌子+扶手椅");
            stringList.Add("MUEBLE TUKAN COMEDOR"," 泰罗纳家具-泰罗纳餐桌");
            // Newline keys again. Each is distinct from the one-line "PAÑUELO A", "PARED TENSOR"
            // and "PARED POSTE" entries added earlier in this block.
            stringList.Add("PAÑUELO A\nPARED TENSOR"," 墙臂张紧器");
            stringList.Add("PAÑUELO A\nPARED POSTE"," 贴墙墙柱");
            stringList.Add("PERGODOM HORIZONTAL"," 水平线上的弧形轨道天篷");
            stringList.Add("PERGOTEX"," PERGOTEX");
            stringList.Add("POSTE"," 杆");
            stringList.Add("PROYECCION"," 投射");
            stringList.Add("RECTO DERECHO"," 右边直线");
            stringList.Add("RECTO IZQUIERDO"," 左边直线");
            stringList.Add("ROMA"," 罗马");
            stringList.Add("SCREEN"," 幕");
            stringList.Add("SELECCIONE COLECCIÓN"," 收集选择");
            // Umbrella phrases, each an exact key of its own. A phrase with an extra or missing
            // word finds nothing.
            stringList.Add("SOMBRILLA ALPES 4 PALOS CUADRADA"," 阿尔卑斯4骨方形伞");
            stringList.Add("SOMBRILLA ALPES 8 PALOS CUADRADA"," 阿尔卑斯8骨方形伞");
            stringList.Add("SOMBRILLA ALPES HEXAGONAL"," 阿尔卑斯六角伞");
            stringList.Add("SOMBRILLA ALPES OCTAGONAL"," 阿尔卑斯矩形伞");
            stringList.Add("SOMBRILLA ALPES RECTANGULAR"," 阿尔卑斯矩形伞");
            stringList.Add("SOMBRILLA ALSACIA 8 PALOS CUADRADA"," 阿尔萨斯8骨方形伞");
            stringList.Add("SOMBRILLA ALSACIA 8 PALOS OCTAGONAL"," 阿尔萨斯8骨八角伞");
            stringList.Add("SOMBRILLA GREAT 16 PALOS"," 大型16骨伞");
            stringList.Add("SOMBRILLA GREAT 16 PALOS CUADRADA"," 大型16骨方伞");
            stringList.Add("SOMBRILLA GREAT 8 PALOS CUADRADA"," 大型八骨方伞");
            stringList.Add("SOMBRILLA ROMA CUADRADA"," 罗马方形伞");
            stringList.Add("SOMBRILLA ROMA OCTAGONAL"," 罗马八角伞");
            stringList.Add("SOMBRILLA TAYRONA 4 PALOS CUADRADA"," 泰罗纳方形4骨伞");
            stringList.Add("SOMBRILLA TAYRONA 8 PALOS CUADRADA"," 泰罗纳方形8骨伞");
            stringList.Add("SOMBRILLA TAYRONA HEXAGONAL"," 泰罗纳六角形伞");
            stringList.Add("SOMBRILLA TAYRONA OCTAGONAL"," 泰罗纳八角形伞");
            stringList.Add("SOMBRILLA TAYRONA RECTANGULAR MUEBLE TAYRONA ASOLEADORA TUMACO"," 长方形泰罗纳伞-泰罗纳图马科太阳椅");
            stringList.Add("SOMBRILLA TROPICAL 4 PALOS CUADRADA"," 4骨方形伞");
            stringList.Add("SOMBRILLA TROPICAL 6 HEXAGONAL"," 6骨六角形伞");
            stringList.Add("SOMBRILLA TROPICAL 6 PALOS RECTANGULAR"," 6骨长方形伞");
            stringList.Add("SOMBRILLA TROPICAL 8 OCTAGONAL"," 8骨八角形伞");
            stringList.Add("SOMBRILLA TROPICAL 8 PALOS CUADRADA"," 8骨方伞");
            stringList.Add("VIGA"," 横梁");
            stringList.Add("COMPAÑÍA"," 公司");
            stringList.Add("DISEÑOS TROPICALES"," 回归线设计");
            stringList.Add("DOF"," 自由度");
            stringList.Add("G"," G");
            stringList.Add("M"," M");
            stringList.Add("MOVER Z"," 移动 Z");
            // These three newline keys are distinct from "SOMBRA", which has its own entry earlier
            // in this block.
            stringList.Add("SOMBRA\nCIRCULO"," 圆形");
            stringList.Add("SOMBRA\nRECTANGULO"," 长方形");
            stringList.Add("SOMBRA\nTRIANGULO"," 三角形");
            stringList.Add("X"," X");
            // From this point the values have no leading space, matching the later part of the
            // French table.
            stringList.Add("INDUS","印度河");
            stringList.Add("ALTO (MM):", "高度（mm)");
            stringList.Add("IASO", "IASO");
            stringList.Add("RECTANGULAR", "矩形");
            stringList.Add("ANCHO (MM):", "宽度（mm)");
            stringList.Add("ESTRUCTURAS", "结构");
            stringList.Add("CATALOGO ONLINE", "在线画册");
            stringList.Add("PEGAR", "剪切");
            stringList.Add("SLIDING SHUTTER", "移动百叶窗");
            stringList.Add("INLAYER:", "室内设计");
            stringList.Add("3X8I0RNTL7", "3X8I0RNTL7");
            stringList.Add("MICROPERFORADO", "微软");
            stringList.Add("OPCIONES:", "选择");
            stringList.Add("OPCIONES MED", "MED 选择");
            stringList.Add("CANTIDAD RIEL:", "导轨数量");
            stringList.Add("ESQUINA IZQ", "左拐角");
            stringList.Add("MARCO FIJO", "固定框架");
            stringList.Add("DETRAS:", "后面");
            stringList.Add("TEXTO:", "编辑");
            stringList.Add("GIRO ZZ", "Z型转弯");
            stringList.Add("ALTURA PANEL (MM):", "板高度（mm)");
            stringList.Add("WOODBRISE 66 FIJO", "木砖结构");
            stringList.Add("ANCHO DE VANO:", "宽度");
            stringList.Add("ALTO DE VANO:", "高度");
            stringList.Add("IZQUIERDO:", "左");
            stringList.Add("CANTIDAD DE PANELES:", "板数量");
            stringList.Add("COLOR FLECO", "颜色");
            stringList.Add("LONGITUD :", "长度");
            stringList.Add("SELECCIONE ITEM:", "选择项");
            stringList.Add("PARASOLES:", "闪");
            stringList.Add("OPTION A", "A 选项");
            stringList.Add("ALOCASIA", "ALOCASIA");
            stringList.Add("FOLDING", "折叠");
            stringList.Add("ESQUINA", "角落");
            stringList.Add("CANTIDAD :", "数量");
            stringList.Add("BAMBOO 30X18", "竹子 30x18");
            stringList.Add("DOBLE", "双倍");
            stringList.Add("PERSIANA MOVIL", "移动窗篷");
            stringList.Add("TIPO PANEL", "板的种类");
            stringList.Add("IMAGEN", "图片");
            stringList.Add("PUBLICIDAD TAPAS", "粘贴广告");
            stringList.Add("COLORES", "颜色");
            stringList.Add("ASIMÉTRICA", "不对称");
            stringList.Add("ESQUINA:", "角落");
            stringList.Add("50MM", "50MM");
            stringList.Add("DERECHA", "右边");
            stringList.Add("TEXTO", "文档");
            stringList.Add("FOLDING 4 HOJAS", "折叠4张");
            stringList.Add("SELECCIÓN PASO", "步骤选择");
            stringList.Add("BUSCAR", "搜索");
            stringList.Add("FRENTE ON", "前开");
            stringList.Add("ALTO:", "高度");
            stringList.Add("CERRAMIENTOS", "关闭");
            stringList.Add("SENCILLO", "简易");
            stringList.Add("PROYEC", "工程");
            stringList.Add("PISCINAS", "游泳池");
            stringList.Add("SELECCIONAR PANEL", "选择面板");
            stringList.Add("ESTORIL", "埃什托里尔");
            stringList.Add("AZORES PLUS", "亚速尔加");
            stringList.Add("PUBLICIDAD FONDO", "广告背景");
            stringList.Add("SCREEN LISO:", "滑动屏幕");
            stringList.Add("AEROWING MÓVIL", "移动广告");
            stringList.Add("INICIE SESION", "登陆");
            stringList.Add("CIRCULAR", "圆");
            stringList.Add("SLIDING", "滑行");
            stringList.Add("LARGO (MM):", "长度（mm）");
            stringList.Add("CATEGORIA 1", "类别1");
            stringList.Add("PERSIANA 3", "窗帘");
            stringList.Add("ALTURA (MM):", "高度（mm）");
            stringList.Add("COFRE", "箱子");
            stringList.Add("¿DESEA BORRAR TODO?", "你想删除全部的东西吗？");
            stringList.Add("PASSWORD", "密码");
            stringList.Add("FUENTE:", "搜索");
            stringList.Add("MOVER PANEL", "移动板");
            stringList.Add("FUERA DE VANO", "飘出");
            stringList.Add("RECTO EXT", "超直");
            stringList.Add("36 MM", "36mm");
            stringList.Add("RECTO", "直行");
            stringList.Add("MALTO", "金属");
            stringList.Add("ANCHO PANEL:", "板宽度");
            stringList.Add("LONA", "遮阳帆");
            stringList.Add("MADERA", "木");
            stringList.Add("METALBRISE MÓVIL", "移动金属");
            stringList.Add("PUB + GADGETS + ACCESORIOS", "小配件+配件");
            stringList.Add("FRENTE OFF", "前面关闭");
            stringList.Add("SLIDING GLASS:", "移动玻璃");
            stringList.Add("LARGO PANEL (MM):", "长板（mm）");
            stringList.Add("FACHADA", "正面");
            stringList.Add("METALBRISE", "金属盒");
            stringList.Add("GALERIA TOLDO", "遮阳篷画廊");
            stringList.Add("COFRE SUPERIOR", "顶级");
            stringList.Add("ANCHO DE MARCO:", "骨架宽度");
            stringList.Add("COLOR OPCIONAL 1", "可选颜色1");
            stringList.Add("INSTALACIÓN:", "安装");
            stringList.Add("COLOR PRINCIPAL", "主色");
            stringList.Add("TIPO DE INSTALACIÓN", "安装方式");
            stringList.Add("ATRAS ON", "重新开机");
            stringList.Add("METALBRISE FIJO", "固定金属");
            stringList.Add("PERFORADO 600", "穿孔600");
            stringList.Add("DERECHO:", "直行");
            stringList.Add("FRENTE:", "前");
            stringList.Add("PERSIANA 4", "波斯4");
            stringList.Add("HUNTER DOUGLAS", "猎人道格拉斯");
            stringList.Add("VIDRIO 1200", "1200 玻璃");
            stringList.Add("COLOR:", "颜色");
            stringList.Add("TOLDOS:", "遮阳篷");
            stringList.Add("USUARIO", "用户名");
            stringList.Add("ANGULO METALBRISE", "金属棱角");
            stringList.Add("MASCARA + FONDOS", "背景");
            stringList.Add("CANTIDAD PANEL:", "板数量");
            // The value also contains "\n", so the returned text keeps a line break between its
            // two parts, just as the key does.
            stringList.Add("PARASOLES\nANIMADOS", "遮阳伞\n动画");
            stringList.Add("TIPO SLIDING:", "滑动类型");
            stringList.Add("LATITUD,LONGITUD", "经纬度");
            stringList.Add("METAL", "金属");
            stringList.Add("SU LICENCIA NO ESTA ACTIVA, REGISTRE SU LICENCIA", "您的许可证无效，请注册您的许可证");
            stringList.Add("LOGO", "标志");
            stringList.Add("BORRAR LICENCIA", "删除许可证");
            stringList.Add("DENTRO DE VANO", "里面");
            stringList.Add("FLEXISCREEN", "垂帘");
            stringList.Add("TRIANGULO DER", "右三角");
            stringList.Add("AZORES", "亚速尔");
            stringList.Add("OTROS", "其他");

            // One entry whose key is a whole sentence. Any difference in accents, spacing or the
            // final period makes the lookup miss.
            stringList.Add("LAS IMÁGENES SON DE REFERENCIA. LOS PRODUCTOS PUEDEN ESTAR SUJETOS A MODIFICACIONES DURANTE SU DISEÑO E INSTALACIÓN.", "图像仅供参考。 产品在设计和安装过程中可能会发生变化。");

            stringList.Add("SELENE", "拉");
            stringList.Add("POSICIÓN Z", "Z 位置");
            stringList.Add("TRIANGULAR", "三角形");
            stringList.Add("NIAN", "尼恩");
            stringList.Add("ATRAS OFF", "返回");
            stringList.Add("ALTURA PANEL:", "板高度");
            stringList.Add("360 GOOGLE", "360度旋转");
            stringList.Add("INLAYER MARCO FIJO:", "固定框架");
            stringList.Add("LARGO RIEL (MM):", "长导轨（mm）");
            stringList.Add("PERGOTEK 4000 X 3500:", "PVC轨道天篷 4000*3500");
            stringList.Add("FLEXIZIPP 3000 X 3000:", "拉链篷3000*3000");
            stringList.Add("TOTAL:", "总计");
            stringList.Add("PUBLICIDAD FLECO", "广告");
            stringList.Add("TIPO DE PRODUCTO", "产品类型");
            stringList.Add("CANTIDAD MARCOS:", "数量骨架");
            stringList.Add("PERGOLAS:", "大型篷");
            stringList.Add("TOTAL MARCOS:", "总骨架");
            stringList.Add("CUADRADA", "方形");
            stringList.Add("MODULACION:", "调整");
            stringList.Add("MESCALA", "桌子");
            stringList.Add("CORTINAS Y SLIDING", "窗帘和垂帘");
            stringList.Add("SELECCIONE TIPO:", "选择的类型");
            stringList.Add("TRIANGULO IZQ", "左三角");
            stringList.Add("PROYECCION (MM):", "伸出（mm）");
            stringList.Add("CANTIDAD RIELES:", "导轨数量");
            stringList.Add("WOODBRISE 66 MÓVIL", "移动");
            stringList.Add("COLOR OPCIONAL 2", "可选择颜色2");
            // As in the French table, "*.JPG" is literal text; only that exact string is found.
            stringList.Add("*.JPG", "图片");
            stringList.Add("DISEÑO MICROPERFORADO:", "穿孔设计");
            stringList.Add("IZQUIERDA", "左边");
            stringList.Add("ESQUINA DER", "角落");
            stringList.Add("45MM", "45mm");
            stringList.Add("CARGANDO...", "下载中");

            // These keys exist only in this table. "PERGODOM\nHORIZONTAL", with a line break, sits
            // beside "PERGODOM HORIZONTAL", with a space, and "PERGOTEK HORIZONTAL" has no French
            // entry, so both lookups miss under French.
            stringList.Add("PERGODOM\nHORIZONTAL", "弧形轨道篷");
            // Last Chinese entry. The method returns after this block with stringList referring to
            // the Chinese table.
            stringList.Add("PERGOTEK HORIZONTAL", "轨道篷");
        }
	}
}
