/*
 * Builds and serves a fixed, in-memory table of interface strings in two languages, keyed by short
 * text identifiers. InitializeLocalGlossary runs once. DefineLanguages fixes the language order,
 * SetLanguage picks Portuguese when the device reports it and English otherwise, and a long run of
 * Add calls stores one value per language for each key. Get is the read path: it triggers that
 * setup on first use, then looks the key up in the selected language's dictionary. All state is
 * static, so every caller shares one table and one selected language.
 */
using UnityEngine;
using System.Collections.Generic;

public class Glossary
{
	/// <summary>
	/// Guards the one-time build in InitializeLocalGlossary and tells Get whether it must run that
	/// build first. It is never reset, so once it is true the table changes only through direct
	/// calls to DefineLanguages or Add.
	/// </summary>
	private static bool initialized = false;
	
	/// <summary>
	/// Chooses which inner dictionary Get reads. It must be one of the codes passed to
	/// DefineLanguages, because Get indexes langDict with it directly and a missing code makes that
	/// lookup throw KeyNotFoundException.
	/// </summary>
	public static GameLanguages selectedLanguage { get; private set; }
	/// <summary>
	/// Holds one key-to-text dictionary per language. Every Add writes the same key into each of
	/// them, so all inner dictionaries keep the same key set.
	/// </summary>
	private static Dictionary<GameLanguages, Dictionary<string, string>> langDict;
	/// <summary>
	/// Sets the language order for Add: position i in this list receives definitions[i]. That is
	/// why Portuguese text comes first and English second in every entry below.
	/// </summary>
	private static List<GameLanguages> languages;

	/// <summary>
	/// Only the first call builds the table, so repeated calls do nothing. If an Add inside the
	/// block throws, initialized stays false and the next Get retries the whole build from
	/// DefineLanguages onward.
	/// </summary>
	public static void InitializeLocalGlossary()
	{
		if (!initialized)
		{
			// Must run before any Add, because Add reads languages.Count and langDict. The order
			// given here fixes the meaning of each array slot below.
			DefineLanguages(new GameLanguages[]{ GameLanguages.ptbr, GameLanguages.enus});

			// Only SystemLanguage.Portuguese selects ptbr. Any other device language, such as
			// Spanish or Japanese, falls back to enus.
			SetLanguage(Application.systemLanguage == SystemLanguage.Portuguese ? GameLanguages.ptbr : GameLanguages.enus );

			// Each entry supplies exactly two strings, Portuguese then English, and any other
			// count makes Add throw UnityException. Keys are case-sensitive, and a repeated key
			// makes Dictionary.Add throw, so every key in this list must be unique.
			Add("fase",                          new string[] { "FASE", "LEVEL" });
			Add("missao_cumprida",               new string[] { "VOCÊ ATINGIU O OBJETIVO", "YOU REACHED THE GOAL" });
			Add("voce_perdeu",                   new string[] { "A CHUVA PEGOU O CASCÃO.", "THE RAIN CAUGHT SMUDGE" });
			Add("nome",                          new string[] { "NOME", "NAME" });
			Add("escolha_pup",                   new string[] { "ESCOLHA TRÊS POWER UPS", "CHOOSE THREE POWER UPS" });
			Add("banco",                         new string[] { "BANCO", "BANK" });
			// Values may contain line breaks, and the two languages need not break in the same
			// place: here only the Portuguese text is split over two lines.
			Add("sem_moedas",                    new string[] { "VOCÊ NÃO TEM\nMOEDAS O SUFICIENTE!", "YOU DON'T HAVE ENOUGH COINS!" });
			Add("vidas",                         new string[] { "VIDAS", "LIVES" });
			Add("proxima_vida",                  new string[] { "PRÓXIMA VIDA:", "NEXT LIFE:" });
			Add("maximo_vidas",                  new string[] { "AUMENTE O MÁXIMO DE VIDAS PARA SEMPRE", "INCREASE LIFE CAP FOREVER" });
			Add("caixa_presentes",               new string[] { "PRESENTES", "GIFTS" });
			Add("cheio",                         new string[] { "CHEIO", "FULL" });
			Add("loja",                          new string[] { "LOJA", "STORE" });
			Add("dar_estrelas",                  new string[] { "QUE TAL DAR 5 ESTRELAS PARA O CASCAO?", "HOW ABOUT GIVING SMUDGE 5 STARS?" });
			Add("erro_faceparse",                new string[] { "ERRO DE CONEXAO", "CONNECTION ERROR" });
			Add("objetivo",                      new string[] { "OBJETIVO", "GOAL" });
			// Values with {0} or {1} are composite format templates. Get returns them with the
			// placeholders unfilled, so filling them in is left to whoever reads the value.
			Add("missao_moedas",                 new string[] { "PEGUE {0} MOEDAS", "GRAB {0} COINS" });
			Add("missao_distancia",              new string[] { "FUJA ATÉ O FINAL DA FASE", "RUN TO THE END OF THE STAGE" });
			Add("missao_items",                  new string[] { "PEGAR {0} OBJETOS", "FETCH {0} ITEMS" });
			Add("missao_tempo",                  new string[] { "FUJA ATÉ O FINAL DA FASE ANTES DO TEMPO ACABAR", "RUN TO THE END OF THE\nSTAGE BEFORE TIME EXPIRES" });
			Add("powerup_bullettime",            new string[] { "CAMERA LENTA", "BULLET TIME" });
			Add("powerup_headstart",             new string[] { "PINOTE", "HEAD START" });
			Add("powerup_magnet",                new string[] { "IMÃ", "MAGNET" });
			Add("powerup_skate",                 new string[] { "SKATE", "SKATE" });
			Add("powerup_progresso",             new string[] { "AGUARDE O UPGRADE ANTERIOR TERMINAR", "WAIT THE PREVIOUS UPGRADE TO FINISH" });
			Add("score",                         new string[] { "PONTOS", "SCORE" });
			
			Add("descricao_Skate",               new string[] { "O CASCÃO É FERA NO SKATE. COM ELE VOCÊ PODE PASSAR POR QUALQUER OBSTÁCULO", "SMUDGE ROCKS AT SKATEBOARDING. WITH IT YOU CAN GO THROUGH ANY OBSTACLE" });
			Add("descricao_Headstart",           new string[] { "COMECE COM O PINOTE PARA GANHAR VANTAGEM NO COMEÇO", "GET THE HEADSTART TO HAVE AN EARLY ADVANTAGE" });
			Add("descricao_Magnet",              new string[] { "USE O IMÃ PARA ATRAIR AS MOEDAS DURANTE TODA UMA FASE", "USE THE MAGNET TO PULL COINS DURING AN ENTIRE STAGE" });
			Add("descricao_BulletTime",          new string[] { "ACIONE A CAMERA LENTA NO MEIO DO JOGO PARA PASSAR POR OBSTÁCULOS DIFÍCEIS", "ACTIVATE BULLET TIME TO OVERCOME DIFFICULT CHALLENGES" });

			// The leading space is part of the stored value, and Get returns it unchanged.
			Add("power_up_max_level",            new string[] { " está no nível máximo", " is at maximum level" });
			Add("carregando",                    new string[] { " carregando", " loading" });
	
			//Store e Purchase System

			Add("compra_sucesso",                new string[] { "Parabéns! Compra realizada com sucesso.", 		"Congratulations! Purchase successfull" });	
			Add("compra_vida_refil_sucesso",     new string[] { "Você completou suas vidas!", 			   		"Your life stock is full again!" });	
			// The number in this message is fixed text. It matches the 8 that GetLifeCap in
			// PlayerPrefsManager returns after the life cap purchase, so the two must change
			// together.
			Add("compra_vida_cap_sucesso",     	 new string[] { "Você aumentou o seu máximo de vidas para 8!",	"Your life cap is 8 now!" });	
			Add("compra_coins_sucesso",          new string[] { "Você ganhou mais moedas!",				   		"You have earned coins!" });	
			Add("compra_erro",                   new string[] { "Erro ao tentar comprar",						  		"Error trying to do purchase" });
			Add("sem_internet",                  new string[] {	"Sem conexão", 						 	  		"No internet access" } );
			Add("vidas_no_maximo",               new string[] { "Você já possui o máximo de vidas",				"Your life stock is full" });
			Add("maximo_de_vidas",     			 new string[] { "Você não pode aumentar mais as vidas",			"You cannot increase the life cap" });


			//Gift System Messages

			Add("novo_gift",                     new string[] { "Parabéns, você ganhou um presente:\n{0}", 	"Congratulations, you got a gift:\n{0}" });
			Add("gift_precisa_passar_da_fase",   new string[] { "Para receber esse presente\nvocê precisa passar da fase {0}.",			"In order to receive this gift\nyou have to complete level {0}." });
			Add("gate_precisa_passar_da_fase",   new string[] { "Para destravar \nvocê precisa passar da fase {0}.",					"In order to unlock\nyou have to complete level {0}." });
			Add("upgrade_complete",              new string[] { "A evolução do {0} ficou pronta!",							"{0} evolution is complete!" });
			Add("powerups_no_tutorial",          new string[] { "Os powerups serão liberados na fase 5",					"Powerups will be available on level 5!"} );
			Add("exitbox_text",                  new string[] { "VOCÊ TEM CERTEZA DE QUE QUER SAIR DO JOGO?",			"ARE YOU SURE YOU WANT TO EXIT THE GAME?" });

			//Facebook ConnectBlock

			Add("conectar",                      new string[] { "CONECTE COM FACEBOOK", "CONNECT WITH FACEBOOK" });
			Add("conectar_title",                new string[] { "JOGUE COM SEUS AMIGOS", "PLAY WITH YOUR FRIENDS" });
			Add("conectar_bonus1",               new string[] { "E GANHE", "AND EARN" });
			Add("conectar_bonus2",               new string[] { "2000 MOEDAS", "2000 COINS" });
			Add("conectou_bonus",                new string[] { "PARABÉNS! VOCÊ CONECTOU COM O FACEBOOK E GANHOU 2000 MOEDAS.", "CONGRATULATIONS! YOU HAVE CONECTED WITH FACEBOOK AND EARNED 2000 COINS." });
			Add("desconectar",                   new string[] { "DESCONECTAR", "DISCONNECT" });
			Add("info_desconectar",              new string[] { "SALVANDO...", "SAVING..." });
			
			Add("convidar",                      new string[] { "CONVIDAR", "INVITE" });
			
			Add("nao_jogou",                     new string[] { "NÃO JOGOU", "NOT PLAYED" });
			Add("recorde_amigos",                new string[] { "Recordes dos\nseus amigos", "Your friends\nrecords" });
			
			Add("fbrequest_titulo",              new string[] { "Jogo do Cascao", "Smudge Game" });
			Add("fbrequest_nome_do_jogo",        new string[] { "Jogo do Cascao", "Smudge Game" });

			Add("unlock_other_levels",           new string[] { "você pode liberar\noutras fases!", "you can unlock\nother levels" });
			Add("unlock_to_open",                new string[] { "desbloqueie e abra um\ncaminho para os desafios!", "unlock to open a path\nto new challenges!" });
			Add("use_one",                       new string[] { "utilize uma de suas", "use one of your" });

			// The table has no plural handling, so the singular and plural wordings are stored
			// under separate keys. Choosing between need_more_friends and need_more_friends2 by
			// count is left to the reader.
			Add("need_more_friends",             new string[] { "você precisa de mais\n{0} amigo jogando\npara ganhar uma chave!", 	"you need {0} more friend\nplaying the game\nto earn a key" });
			Add("need_more_friends2",            new string[] { "você precisa de mais\n{0} amigos jogando\npara ganhar uma chave!", "you need {0} more friends\nplaying the game\nto earn a key" });
			// From here on, some values are lowercase, underscore-joined names rather than
			// sentences. Glossary treats them as plain strings and returns whichever one belongs
			// to the selected language.
			Add("key_invite_friends",            new string[] { "facebook_convidar",  		"facebook_convidar_enus" });
			Add("btn_unlock_iap",            	 new string[] { "desbloquear_mundo", 		"desbloquear_mundo_enus" });
			Add("text_or",            			 new string[] { "ou_interface",				"or_interface" });
			Add("key_use_btn",            		 new string[] { "usar_btn", 				"use_btn" });

			Add("fb_precisa_conectar",          new string[] { "Você precisa se conectar ao facebook", "You have to connect to facebook first" });
			Add("adquira_a_chave",              new string[] { "adquira a chave para a próxima etapa", "acquire the key to the next levels" });

			Add("voce_precisa_de",              new string[] {"Voce precisa de", "You need" });
			Add("tanto_de_tanto",               new string[] {"de", "out of" });
			Add("mais_amigos",                  new string[] {"amigos a mais no jogo para destravar as próximas fases.", "more friends playing the game to unlock further levels" });
			
			// This template takes two arguments, {0} then {1}, in the same order in both
			// languages.
			Add("texto_gift",                  new string[] {"{0} te enviou um presente: {1}!", "{0} sent you a gift: {1}!" });
			Add("enviar_gift",					new string[] {"Enviar um presente de volta!", "Send back a gift!"} );
			Add("gift_enviado",                 new string[] { "Os presentes foram enviados!", "Gifts sent!" });
			Add("gift_enviado_error",           new string[] { "Erro ao enviar os presentes", "Error sending gifts!" });
			Add("recebendo_gift",               new string[] { "Recebendo presente...", "Receiving gift..."});
			Add("enviando_gift",                new string[] { "Enviando presente...", "Sending gift..." });
			Add("erro_receber_gift",            new string[] { "Erro ao receber o presente.\nClique aqui para tentar novamente", "Error receiving gift. Click here to try again."});
			Add("erro_enviar_gift",             new string[] { "Erro ao enviar o presente.\nClique aqui para tentar novamente", "Error sending gift. Click here to try again."});
			Add("te_enviei_um_presente",        new string[] { "Te enviei um presente!", "I sent you a gift!"});
			
			Add("escolha_amigos_titulo",      new string[] {"Escolha amigos", "Choose some friends"} );
			
			Add("precisa_conectar",             new string[] { "Para enviar e receber presentes\nvocê precisa se conetar no facebook.", "In order to send and receive gifts\nyou have to sign in with your facebook account."});
			Add("nenhum_gift",                  new string[] { "Envie presentes para seus amigos para receber presentes de volta.", "Send gifts to your friends and they will send gifts back to you." } );

			/////////////////////////////////////
			// Gift icons
			/////////////////////////////////////	

			Add("cash", 				new string[] { "MOEDAS", "COINS" });
			// These lowercase keys differ from the uppercase keys further down only by case, and
			// lookups are case-sensitive. So Get("skate") returns "SKATE", while Get("SKATE")
			// returns "skate_gift_icon".
			Add("life", 				new string[] { "VIDA", "LIFE" });
			Add("skate", 				new string[] { "SKATE", "SKATE" });
			Add("bullet_time", 			new string[] { "CAMERA LENTA", "BULLET TIME" });
			Add("magnet", 				new string[] { "IMÃ", "MAGNET" });
			Add("headstart", 			new string[] { "PINOTE", "HEAD START" });


			/////////////////////////////////////
			// NEW Icones
			/////////////////////////////////////	

			Add("CASH", 				new string[] { "coin_gift_icon", "coin_gift_icon" });
			// Both slots hold the same value, so these keys resolve the same way whatever language
			// is selected. Add still requires two entries.
			Add("LIFE", 				new string[] { "life_gift_icon", "life_gift_icon" });
			Add("SKATE", 				new string[] { "skate_gift_icon", "skate_gift_icon" });
			Add("BULLET_TIME", 			new string[] { "time_gift_icon", "time_gift_icon" });
			Add("MAGNET", 				new string[] { "ima_gift_icon", "ima_gift_icon" });
			Add("HEADSTART", 			new string[] { "pinote_gift_icon", "pinote_gift_icon" });



			/////////////////////////////////////
			// NEW BUTTONS
			/////////////////////////////////////	

			Add("menuScreen_game_logo", 		new string[] { "title_logo", 			"title_logo_eng" });
			// Most of these pairs differ only by a language suffix, so changing selectedLanguage
			// changes which name Get hands back.
			Add("menuScreen_play_button", 		new string[] { "play_btn", 				"play_btn_enus" });

			Add("powerUpScreen_play_button", 	new string[] { "jogar_btn", 			"jogar_btn_eng" });
			Add("powerUpScreen_mission_button", new string[] { "mission_pt", 			"mission_en" });

			Add("buyCoinsScreen_buy_button", 	new string[] { "buy_btn", 				"buy_btn_enus" });

			Add("giftsScreen_take_all_button", 	new string[] { "take_all", 				"take_all_enus" });
			Add("giftsScreen_send_gifts_button",new string[] { "send_gifts", 			"send_gift_icon_enus" });

			Add("upgradeScreen_upgrade_button", new string[] { "aprimorar_btn", 		"aprimorar_btn_enus" });
			Add("upgradeScreen_finish_button", 	new string[] { "btn_antecipar", 		"btn_antecipar_enus" });

			Add("buyLivesScreen_buy_button", 	new string[] { "recarregar_vidas_btn", 	"rechager_now_btn" });

			Add("unlockScreen_facebook_button", new string[] { "facebook_convidar",  	"facebook_convidar_enus" });
			Add("unlockScreen_acquire_button",	new string[] { "adquirir_btn", 		 	"adquirir_btn_enus" });
			Add("unlockScreen_desbloquear_title", new string[] { "desbloquear", 		"unlock" });
			Add("unlockScreen_ou",				new string[] { "ou_interface",			"or_interface" });

			Add("btn_yes", 			new string[] { "sim_btn", 						"sim_btn_enus" });
			Add("btn_no", 			new string[] { "nao_btn", 						"nao_btn_enus" });
			Add("btn_later", 		new string[] { "tarde_btn", 					"tarde_btn_enus" });


			/////////////////////////////////////
			// LOCAL NOTIFICATIONS
			/////////////////////////////////////	

			Add("notification_lifeRefil", new string[] { "Todas as suas vidas já foram recuperadas. A chuva está vindo", "Come play again, you have enought lives!" });
			
			// The tips run from tip1 to tip15 with no gaps. Glossary itself keeps no count of
			// them.
			Add("tip1",                          new string[] { "Segure o botão de pulo para pular mais alto", "Hold down jumping to go higher" });
			Add("tip2",                          new string[] { "Use o imã para coletar mais moedas", "The magnet is awesome when you play the \"collect coins\" objective" });
			Add("tip3",                          new string[] { "Um caminho com mais moedas pode ser uma armadilha", "A path with lots of coins can be a trap" });
			Add("tip4",                          new string[] { "Após pular, continue segurando o botão para abrir o guarda chuva", "After jumping, keep holding down to open the umbrella" });
			Add("tip5",                          new string[] { "Use o guarda chuva quando passar por um ventilador", "Use the umbrella when you are passing through a fan" });
			Add("tip6",                          new string[] { "Use a rasteira para quebrar vasos", "Use the dash to break through vases" });
			Add("tip7",                          new string[] { "O pinote ajuda a passar mais rápido pelas fases", "The head start will help you pass through levels quicker" });
			Add("tip8",                          new string[] { "O skate deixa o Cascão invencível por um tempo", "The skateboard makes smudge invunerable for a small time" });
			Add("tip9",                          new string[] { "As moedas grandes valem por 5 pequenas", "Big coins are worth 5 small coins" });
			Add("tip10",                         new string[] { "Conecte com o Facebook para ganhar presentes dos seus amigos", "Connect to Facebook to earn gifts from your friends" });
			Add("tip11",                         new string[] { "Envie presentes para os seus amigos para receber de volta", "Send gifts to your friends so they can send you back" });
			Add("tip12",                         new string[] { "Evolua seus Power Ups na tela do mapa", "Upgrade your Power Ups on the map screen" });
			Add("tip13",                         new string[] { "Use o Anjinho para ter mais uma chance!", "Use the Angel when you need a last chance!" });
			Add("tip14",                         new string[] { "Aumente seu máximo de vidas na tela do mapa", "Increase your life limit on the map screen" });
			Add("tip15",                         new string[] { "Convide amigos para ganhar mais chaves", "Invite friends to earn more keys" });

			/////////////////////////////////////
			// Ads video
			/////////////////////////////////////

			Add("video4AnjinhoTexture",          new string[] { "video_mais_anjinho", "video_mais_anjinho_enus" });
			Add("video4Anjinho",          		 new string[] { "Ganhe um Anjinho assistindo um vídeo.", "Watch a video to earn an Angel!" });
			Add("video4AnjinhoComplete",         new string[] { "Parabéns! Você ganhou 1 Anjinho.", "Congratulations! You earned an Angel" });

			/////////////////////////////////////
			// Tutorial
			/////////////////////////////////////

			Add("tutorial_dash",          		new string[] { "Use a rasteira para quebrar vasos.", "Use dash to break vases" });
			Add("tutorial_roll",          		new string[] { "Use a rasteira no ar para chegar ao chão mais rápido.", "Use dash in the air to get to the floor faster" });
			Add("tutorial_hover",          		new string[] { "Segure o pulo no ar para abrir o guarda chuva", "Hold jump in the air to open the umbrella" });


			/////////////////////////////////////
			// Sharing experience
			/////////////////////////////////////
			Add("ComeBackToGame",          		new string[] { "A chuva está vindo! O Cascao precisa da sua ajuda!", "The rain is coming! Smudge needs your help!" });
			Add("Anjinho3Dias",          		new string[] { "Você acabou de ganhar um Anjinho!", "You just got an Angel!" });
		}
		
		// This assignment sits outside the if, so it runs on every call. After the first
		// successful build it has no further effect.
		initialized = true;
	}

	private static void InitializeRemoteGlossary(string url)
	{
	}


	/// <summary>
	/// Only stores the code; it is not checked against languages. Nothing is cached per language,
	/// so the switch takes effect on the next Get.
	/// </summary>
	public static void SetLanguage(GameLanguages lang)
	{
		selectedLanguage = lang;
	}

	/// <summary>
	/// Builds the table lazily on first use, then reads from the selected language only. Example:
	/// on a device reporting Portuguese, Get("fase") returns "FASE"; on any other system language
	/// it returns "LEVEL".
	/// </summary>
	public static string Get(string key)
	{
		if (!initialized)
			InitializeLocalGlossary();

		// An unknown key falls through to a warning and placeholder text instead of throwing. A
		// null key, however, makes ContainsKey throw ArgumentNullException.
		if (langDict[selectedLanguage].ContainsKey(key))
			return langDict[selectedLanguage][key];

		Debug.LogWarning("NO TEXT FOR KEY " + key);
		// Callers can tell this fallback from a real entry only by comparing against this literal.
		return "NO TEXT";
	}
			
	/// <summary>
	/// Replaces both collections outright, discarding every entry added so far. If called after
	/// InitializeLocalGlossary, initialized stays true, so Get will not rebuild and every lookup
	/// returns the fallback until Add refills the table. A repeated code is listed twice in
	/// languages but shares one dictionary, so each Add then hits a duplicate key.
	/// </summary>
	public static void DefineLanguages(GameLanguages[] langCodes)
	{
		langDict  = new Dictionary<GameLanguages, Dictionary<string, string>>();
		languages = new List<GameLanguages>();

		foreach (GameLanguages langCode in langCodes)
		{	
			languages.Add(langCode);
			langDict[langCode] = new Dictionary<string, string>();
		}
	}

	/// <summary>
	/// definitions must be non-null and hold one string per defined language, in the order
	/// DefineLanguages received them. The length check runs before any insert, so an array of the
	/// wrong length changes nothing.
	/// </summary>
	public static void Add(string key, string[] definitions)
	{
		if (definitions.Length != languages.Count)
			throw new UnityException("Numero de itens nas definicoes deve ser igual ao numero de idiomas.");

		for (int i = 0; i < languages.Count; i++)
			langDict[languages[i]].Add( key, definitions[i] );
	}
}
